/*
 * Renders the attached camera into a 200x200 off-screen texture, reads the pixels back and writes
 * them as a PNG file. LateUpdate captures when screenshotKey is pressed, and
 * DominoManager.CaptureThumbnail calls Capture directly.
 */
using UnityEngine;

public class CameraCapture : MonoBehaviour
{

    public int fileCounter;
    public KeyCode screenshotKey;
    Camera cam;

    void Start()
    {
        cam = GetComponent<Camera>();
        
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if(Input.GetKeyDown(screenshotKey))
        {
            // The key always writes the same relative path, so each press overwrites the previous
            // file.
            Capture("0.png");
        }
    }

    public void Capture(string path)
    {
        int width = 200;
        int height = 200;
        // Fetched again here because Capture can run right after the object is activated, before
        // Start has set cam.
        cam = GetComponent<Camera>();
        RenderTexture activeRenderTexture = new RenderTexture(width, height, 24);
        cam.targetTexture = activeRenderTexture;

        Texture2D image = new Texture2D(width, height, TextureFormat.RGB24, false);
        cam.Render();
        // ReadPixels copies from RenderTexture.active, so the target is made active after Render.
        // Both targets are then cleared so the camera renders normally again.
        RenderTexture.active = activeRenderTexture;
        image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        cam.targetTexture = null;
        RenderTexture.active = null;
        Destroy(activeRenderTexture);

        byte[] bytes = image.EncodeToPNG();
        Destroy(image);

        System.IO.File.WriteAllBytes(path, bytes);
        Debug.Log(string.Format("Took screenshot to: {0}", path));
        fileCounter++;
    }
}
