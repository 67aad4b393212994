// Stands in for Unity's built-in components: a camera that casts real rays, box colliders that rays
// hit, and plain values for what would be physics, sound, drawing and textures.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        public static Camera main;
        public float fieldOfView = 60;
        public RenderTexture targetTexture;

        public int pixelWidth
        {
            // Fixed at 1280 by 720 in this stub, whereas Unity reports the actual pixel size of
            // the screen or target texture.
            get { return 1280; }
        }

        public int pixelHeight
        {
            get { return 720; }
        }

        // A perspective ray through the screen pixel, from the camera's pose.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            Vector3 local = new Vector3((2 * position.x / pixelWidth - 1) * tan * pixelWidth / pixelHeight, (2 * position.y / pixelHeight - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        /// <summary>
        /// Draws nothing in this stub, whereas Unity renders the camera's view into its target.
        /// </summary>
        public void Render()
        {
        }
    }

    public class BoxCollider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public static class Physics
    {
        // The nearest box collider of an active object on the masked layers that the ray meets.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            float nearest = maxDistance;
            foreach (BoxCollider box in Player.Active<BoxCollider>().Where(b => (layerMask & (1 << b.gameObject.layer)) != 0))
            {
                Quaternion inverse = Quaternion.Inverse(box.transform.rotation);
                Vector3 o = inverse * (ray.origin - box.transform.position);
                Vector3 d = inverse * ray.direction;
                float[] origin = { o.x, o.y, o.z };
                float[] direction = { d.x, d.y, d.z };
                float[] half = { box.size.x / 2, box.size.y / 2, box.size.z / 2 };
                // With near starting at 0, a ray whose origin lies inside a box hits it at
                // distance 0. Unity's Physics.Raycast does not report colliders that contain the
                // ray's origin.
                float near = 0;
                float far = nearest;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (MathF.Abs(direction[i]) < 1e-9f)
                    {
                        far = MathF.Abs(origin[i]) > half[i] ? -1 : far;
                        continue;
                    }
                    float t1 = (-half[i] - origin[i]) / direction[i];
                    float t2 = (half[i] - origin[i]) / direction[i];
                    near = MathF.Max(near, MathF.Min(t1, t2));
                    far = MathF.Min(far, MathF.Max(t1, t2));
                }
                if (near <= far && near < nearest)
                {
                    nearest = near;
                    hit = new RaycastHit { point = ray.origin + ray.direction * near, transform = box.transform, distance = near };
                }
            }
            return hit.transform != null;
        }
    }

    // No physics runs here: these are plain values, so nothing falls, collides or is pushed.
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    public class Collision
    {
    }

    public class AudioClip : Object
    {
    }

    // No sound device here.
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class Material : Object
    {
        public Color color;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = { Vector3.zero, Vector3.zero };

        public void SetPositions(Vector3[] positions)
        {
            this.positions = (Vector3[])positions.Clone();
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class Animator : Component
    {
        System.Collections.Generic.Dictionary<string, bool> bools = new System.Collections.Generic.Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
        }
    }

    // Nothing is rendered: a texture keeps its size and blank pixels, and PNGs are real files.
    public class Texture2D : Object
    {
        public int width;
        public int height;
        int channels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            channels = format == TextureFormat.RGB24 ? 3 : 4;
        }

        /// <summary>
        /// Leaves the texture blank in this stub, whereas Unity copies pixels from the active
        /// render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal))
            {
                // Each row: filter type 0, then the row's blank bytes.
                zlib.Write(new byte[(width * channels + 1) * height]);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = (byte)(channels == 3 ? 2 : 6);
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Takes the PNG's size; the pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            // Only PNG data is accepted here; Unity's LoadImage also decodes JPG data.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }

        static void BigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 12];
            BigEndian(chunk, 0, data.Length);
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(chunk, 4);
            data.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < chunk.Length - 4; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BigEndian(chunk, chunk.Length - 4, (int)~crc);
            png.Write(chunk);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }
}
