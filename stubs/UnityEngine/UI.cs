// Stands in for Unity's UI packages (uGUI, TextMeshPro, the event system): components holding
// their values, as nothing is drawn. UI clicks come from the start, host/, as calls.
using System;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    // Clamps its value and calls what the scene wired to a change, as onValueChanged does.
    public class Slider : MonoBehaviour
    {
        float min;
        float max = 1;
        float current;
        public Action<float> onValueChanged;

        public float minValue { get { return min; } set { min = value; Set(current); } }
        public float maxValue { get { return max; } set { max = value; Set(current); } }
        public float value { get { return current; } set { Set(value); } }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, min, max);
            if (v != current)
            {
                current = v;
                onValueChanged?.Invoke(v);
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_InputField : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        void OnEnable()
        {
            current = this;
        }

        // Nothing is drawn, so the pointer is never over the UI; UI clicks come as host/ calls.
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }

    public class PointerEventData
    {
        public bool dragging;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

// Only the namespace is used (SimpleCameraController's using); a type makes it exist.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off, On
    }
}
