/*
 * Edits camera speed, touch sensitivity and domino spacing with sliders. Changes are staged in
 * local fields and are applied to SimpleCameraController, DominoManager and PlayerPrefs only by
 * Save. Staged values that were not saved are replaced when OnEnable runs on the next open.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Telrivia;

public class SettingsDialog : MonoBehaviour
{
    public Slider sliderSpeed;
    public Slider sliderSensitivity;
    public Slider sliderDistance;
    public TextMeshProUGUI textSpeed;
    public TextMeshProUGUI textSensitivity;
    public TextMeshProUGUI textDistance;

    float speed;
    float sensitivity;
    float distance;

    void OnEnable()
    {
        print("Settings dialog enable.");
        // Ranges are set before values so stored values aren't clamped to a previous range; the
        // defaults 1, 10.5 and 0.0375 match Reset.
        sliderSpeed.minValue = 0.0f;
        sliderSpeed.maxValue = 2f;
        sliderSpeed.value = PlayerPrefs.GetFloat("camera_speed", 1f);

        sliderSensitivity.minValue = 1f;
        sliderSensitivity.maxValue = 20f;
        sliderSensitivity.value = PlayerPrefs.GetFloat("camera_sensitivity", 10.5f);

        sliderDistance.minValue = 0.025f;
        sliderDistance.maxValue = 0.05f;
        sliderDistance.value = PlayerPrefs.GetFloat("domino_distance", 0.0375f);

        // Set after the slider assignments, so these override anything the change handlers staged
        // during those assignments.
        speed = SimpleCameraController.cameraSpeed;
        sensitivity = SimpleCameraController.cameraSensitivity;
        distance = PlayerPrefs.GetFloat("domino_distance", 0.0375f);
    }

    public void OnSpeedChanged()
    {
        textSpeed.text = sliderSpeed.value.ToString("0.00");
        speed = sliderSpeed.value;
    }

    public void OnSensitivityChanged()
    {
        textSensitivity.text = sliderSensitivity.value.ToString("0.00");
        sensitivity = sliderSensitivity.value;
    }

    public void OnDistanceChanged()
    {
        textDistance.text = sliderDistance.value.ToString("0.0000");
        distance = sliderDistance.value;
    }

    public void Reset()
    {
        DominoManager.Click();

        speed = 1f;
        sensitivity = 10.5f;
        distance = 0.0375f;

        // Moving the sliders also updates their labels through the change handlers; nothing is
        // stored until Save.
        sliderSpeed.value = speed;
        sliderSensitivity.value = sensitivity;
        sliderDistance.value = distance;

    }

    public void Save()
    {
        DominoManager.Click();

        SimpleCameraController.cameraSpeed = speed;
        SimpleCameraController.cameraSensitivity = sensitivity;
        DominoManager.dominoDistance = distance;

        PlayerPrefs.SetFloat("camera_speed", speed);
        PlayerPrefs.SetFloat("camera_sensitivity", sensitivity);
        // PlayerPrefs.Save is not called here, so these values reach disk on Unity's normal flush,
        // such as at quit.
        PlayerPrefs.SetFloat("domino_distance", distance);

        DominoManager.dm.uiManager.dialogManager.settingsDialog.SetActive(false);
    }

    public void RestorePurchase()
    {
        DominoManager.Click();
    }
}
