/*
 * Flies the attached camera from the keyboard, on-screen direction buttons and right-mouse look.
 * Each frame, Update edits a target CameraState from input and clamps it to the current place's
 * bounds. It then eases a second, interpolating CameraState toward the target and writes that one
 * to the transform. Both states start from the transform in OnEnable, so enabling causes no jump.
 * Speed and look sensitivity are static and loaded from PlayerPrefs, so every instance shares
 * them, and all input is ignored while DialogManager.isSaving is set.
 */
using UnityEngine;
using UnityEngine.Rendering;

//A simple free camera to be used for the flythrough player.
//Heavily modified from the FreeCamera class found here: http://wiki.unity3d.com/index.php/FlyThrough
//
//This is intended as a very simple, non-invasive way of flying around a scene,
//and can easily be removed once the flythrough is imported.  This script can safely be
//removed from the camera at any time without consequence.
namespace Telrivia
{
    public class SimpleCameraController : MonoBehaviour
    {
        
        /// <summary>
        /// Held state of the on-screen move buttons, indexed 0 forward, 1 right, 2 back, 3 left, 4
        /// up, 5 down, as read by GetInputTranslationDirection; each entry is ORed with its
        /// matching key.
        /// </summary>
        bool[] uiDirection = new bool[6];

        /// <summary>
        /// Shared by all instances; it multiplies translation before the shift and boost factors,
        /// and OnEnable overwrites it from PlayerPrefs.
        /// </summary>
        public static float cameraSpeed = 1.0f;
        /// <summary>
        /// Multiplies the raw mouse axes in GetInputLookRotation; OnEnable replaces this
        /// initializer with the stored value, which defaults to 10.5.
        /// </summary>
        public static float cameraSensitivity = 10f;

        Vector2 prevPosition;

        //Values that will be synced with the Camera if it exists.
        private class CameraState
        {
            /// <summary>
            /// Angles are in degrees as read from eulerAngles; x, y and z are the world position.
            /// </summary>
            public float yaw;
            public float pitch;
            public float roll;
            public float x;
            public float y;
            public float z;

            public void SetFromTransform(Transform t)
            {
                pitch = t.eulerAngles.x;
                yaw = t.eulerAngles.y;
                roll = t.eulerAngles.z;

                x = t.position.x;
                y = t.position.y;
                z = t.position.z;
            }

            public void Translate(Vector3 translation)
            {
                // Rotates the local move vector by the state's own orientation, so forward follows
                // where the camera faces, pitch included.
                Vector3 rotatedTranslation = Quaternion.Euler(pitch, yaw, roll) * translation;

                x += rotatedTranslation.x;
                y += rotatedTranslation.y;
                z += rotatedTranslation.z;

                // Only the target state is clamped; the interpolating state eases toward it, so
                // the camera settles on a limit rather than snapping to it.
                CheckBoundaries();
            }

            public void LerpTowards(CameraState target, float positionLerpPct, float rotationLerpPct)
            {
                // Rotation and position use separate fractions so rotation can settle faster than
                // movement; a fraction of 1 copies the target outright.
                yaw = Mathf.Lerp(yaw, target.yaw, rotationLerpPct);
                pitch = Mathf.Lerp(pitch, target.pitch, rotationLerpPct);
                roll = Mathf.Lerp(roll, target.roll, rotationLerpPct);

                x = Mathf.Lerp(x, target.x, positionLerpPct);
                y = Mathf.Lerp(y, target.y, positionLerpPct);
                z = Mathf.Lerp(z, target.z, positionLerpPct);
            }

            public void UpdateTransform(Transform t)
            {
                t.eulerAngles = new Vector3(pitch, yaw, roll);
                t.position = new Vector3(x, y, z);
            }

            void CheckBoundaries ()
            {
                // Clamps x and z to plus or minus boundaryXZ and y to between 0.05 and boundaryY,
                // both indexed by DominoManager.place, which must be 0 to 2. For place 1, x = 12
                // becomes 9.95 and y = -1 becomes 0.05.
                x = (x < -boundaryXZ[DominoManager.place]) ? -boundaryXZ[DominoManager.place] : x;
                x = (x > boundaryXZ[DominoManager.place]) ? boundaryXZ[DominoManager.place] : x;

                z = (z < -boundaryXZ[DominoManager.place]) ? -boundaryXZ[DominoManager.place] : z;
                z = (z > boundaryXZ[DominoManager.place]) ? boundaryXZ[DominoManager.place] : z;

                y = (y < 0.05f) ? 0.05f : y;
                y = (y > boundaryY[DominoManager.place]) ? boundaryY[DominoManager.place] : y;
            }

            /// <summary>
            /// Half-extent on x and z for each place; boundaryY holds the matching height cap.
            /// </summary>
            float[] boundaryXZ = {4.95f, 9.95f, 14.95f};
            float[] boundaryY = {4.5f, 6.15f, 10f};
        }

        /// <summary>
        /// The target holds where input says the camera should be; the interpolating state is what
        /// is shown, trailing behind it.
        /// </summary>
        CameraState m_TargetCameraState = new CameraState();
        CameraState m_InterpolatingCameraState = new CameraState();

        [Header("Movement Settings")]
        [Tooltip("Exponential boost factor on translation, controllable by mouse wheel.")]
        public float boost = 3.5f;

        [Tooltip("Time it takes to interpolate camera position 99% of the way to the target."), Range(0.001f, 1f)]
        public float positionLerpTime = 0.2f;



        [Header("Rotation Settings")]
        [Tooltip("X = Change in mouse position.\nY = Multiplicative factor for camera rotation.")]
        public AnimationCurve mouseSensitivityCurve = new AnimationCurve(new Keyframe(0f, 0.5f, 0f, 5f), new Keyframe(1f, 2.5f, 0f, 0f));

        [Tooltip("Time it takes to interpolate camera rotation 99% of the way to the target."), Range(0.001f, 1f)]
        public float rotationLerpTime = 0.01f;

        [Tooltip("Whether or not to invert our Y axis for mouse input to rotation.")]
        public bool invertY = false;

        /// <summary>
        /// Syncs both states to the current transform so the first lerp starts at rest, then
        /// reloads the shared prefs.
        /// </summary>
        void OnEnable()
        {
            m_TargetCameraState.SetFromTransform(transform);
            m_InterpolatingCameraState.SetFromTransform(transform);
            cameraSpeed = PlayerPrefs.GetFloat("camera_speed", 1f);
            cameraSensitivity = PlayerPrefs.GetFloat("camera_sensitivity", 10.5f);
        }

        Vector3 GetInputTranslationDirection()
        {
            Vector3 direction = new Vector3();
            // Keys and buttons add unit vectors without normalising, so W with D gives a length of
            // about 1.41 and moves that much faster; opposite keys cancel to zero.
            if (Input.GetKey(KeyCode.W) || uiDirection[0])
            {
                direction += Vector3.forward;
            }
            if (Input.GetKey(KeyCode.S) || uiDirection[2])
            {
                direction += Vector3.back;
            }
            if (Input.GetKey(KeyCode.A) || uiDirection[3])
            {
                direction += Vector3.left;
            }
            if (Input.GetKey(KeyCode.D)|| uiDirection[1])
            {
                direction += Vector3.right;
            }
            if (Input.GetKey(KeyCode.Q) || uiDirection[5])
            {
                direction += Vector3.down;
            }
            if (Input.GetKey(KeyCode.E) || uiDirection[4])
            {
                direction += Vector3.up;
            }
            return direction;
        }

        /// <summary>
        /// n must be 0 to 5 (see uiDirection); the flag stays set until UnsetDirection is called,
        /// so a button needs to call both.
        /// </summary>
        public void SetDirection (int n)
        {
            uiDirection[n] = true;
        }

        public void UnsetDirection(int n)
        {
            uiDirection[n] = false;
        }

        void Update()
        {
            // While saving, neither input nor interpolation runs, so the camera freezes in place.
            if (DialogManager.isSaving)
            {
                return;
            }

            if (IsEscapePressed())
            {
                Application.Quit();
            }

            //Lock cursor
            if (IsRightMouseButtonDown())
            {
                Cursor.lockState = CursorLockMode.Locked;
            }

            if (IsRightMouseButtonUp())
            {
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
            }

            //Rotation
            if (IsCameraRotationAllowed())
            {
                // Scaled by frame time and a fixed 5, so look speed does not depend on frame rate.
                Vector2 mouseMovement = GetInputLookRotation() * Time.deltaTime * 5f;


                if (invertY)
                {
                    mouseMovement.y = -mouseMovement.y;
                }

                // Larger per-frame movements get a larger factor: the default curve runs from 0.5
                // at magnitude 0 to 2.5 at 1.
                var mouseSensitivityFactor = mouseSensitivityCurve.Evaluate(mouseMovement.magnitude);

                m_TargetCameraState.yaw += mouseMovement.x * mouseSensitivityFactor;
                // Positive pitch tilts the view down; GetInputLookRotation already negates Mouse
                // Y, so pushing the mouse up looks up unless invertY is set.
                m_TargetCameraState.pitch += mouseMovement.y * mouseSensitivityFactor;
            }

            var translation = GetInputTranslationDirection() * Time.deltaTime * cameraSpeed;

            // Speed up movement when shift key held
            if (IsBoostPressed())
            {
                translation *= 5.0f;
            }

            // Modify movement by a boost factor (defined in Inspector and modified in play mode through the mouse scroll wheel)
            boost += GetBoostFactor();
            // Boost is exponential and never clamped. The default 3.5 gives 2^3.5 ≈ 11.3, so
            // holding W at 60 fps with speed 1 moves about 0.19 units a frame. One scroll notch
            // adds 0.2, giving ≈ 13.0.
            translation *= Mathf.Pow(2.0f, boost);

            m_TargetCameraState.Translate(translation);

            // Framerate-independent interpolation
            // Calculate the lerp amount, such that we get 99% of the way to our target in the specified time
            var positionLerpPct = 1f - Mathf.Exp((Mathf.Log(1f - 0.99f) / positionLerpTime) * Time.deltaTime);
            // With positionLerpTime 0.2 at 60 fps the fraction is 1 - e^(-4.605/0.2/60) ≈ 0.32 per
            // frame, and 0.68^12 ≈ 0.01 after 12 frames. The rotation default of 0.01 gives ≈
            // 0.9995, almost instant.
            var rotationLerpPct = 1f - Mathf.Exp((Mathf.Log(1f - 0.99f) / rotationLerpTime) * Time.deltaTime);
            m_InterpolatingCameraState.LerpTowards(m_TargetCameraState, positionLerpPct, rotationLerpPct);

            // Only the interpolating state ever reaches the transform.
            m_InterpolatingCameraState.UpdateTransform(transform);
        }

        float GetBoostFactor()
        {
            // Each scroll unit changes boost by 0.2, which multiplies speed by 2^0.2 ≈ 1.15.
            return Input.mouseScrollDelta.y * 0.2f;
        }

        Vector2 GetInputLookRotation()
        {
            return new Vector2(Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y")) * cameraSensitivity;

        }

        bool IsBoostPressed()
        {
            return Input.GetKey(KeyCode.LeftShift);
        }

        bool IsEscapePressed()
        {
            return Input.GetKey(KeyCode.Escape);
        }

        bool IsCameraRotationAllowed()
        {
            return Input.GetMouseButton(1);
        }

        bool IsRightMouseButtonDown()
        {
            return Input.GetMouseButtonDown(1);
        }

        bool IsRightMouseButtonUp()
        {
            return Input.GetMouseButtonUp(1);
        }
        
    }
}
