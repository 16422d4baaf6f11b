/*
 * Lets left and right menu input step the global audio volume through a slider. It subscribes to
 * the UIMenuObject on the same object, which needs enableLeftRightMovement set. Each step moves
 * the slider by 0.1 and copies the result to AudioListener.volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeChangerScript : MonoBehaviour
{
    [SerializeField]
    private Slider volumeSlider;
    private UIMenuObject uiMenuObject;

    private void Start()
    {
        if (uiMenuObject == null)
        {
            uiMenuObject = GetComponent<UIMenuObject>();
        }
        if (uiMenuObject != null)
        {
            uiMenuObject.InputLeftEvent += LeftDisplay;
            uiMenuObject.InputRightEvent += RightDisplay;
        }
        // Without a slider set in the inspector, the one on this same object is taken.
        if (volumeSlider == null)
        {
            volumeSlider = GetComponent<Slider>();
        }
    }

    public void VolumeSliderChanged(float newVolume)
    {
        AudioListener.volume = newVolume;
    }

    private void LeftDisplay()
    {
        Debug.LogError("left input");
        // The slider clamps to its range, so the clamped value is read back for the listener.
        volumeSlider.value = volumeSlider.value - 0.1f;
        AudioListener.volume = volumeSlider.value;
    }

    private void RightDisplay()
    {
        Debug.LogError("Right input");

        volumeSlider.value = volumeSlider.value + 0.1f;
        AudioListener.volume = volumeSlider.value;
    }
}
