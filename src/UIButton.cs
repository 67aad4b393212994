/*
 * Gives a UI button press feedback by setting its Image to full opacity on pointer down and back
 * to alpha 150 of 255 on release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    Image buttonBG;

    // Use this for initialization
    void Start()
    {
        buttonBG = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerDown(PointerEventData data)
    {
        buttonBG.color = new Color32(255, 255, 255, 255);
    }

    public void OnPointerUp(PointerEventData data)
    {
        buttonBG.color = new Color32(255, 255, 255, 150);
    }
}
