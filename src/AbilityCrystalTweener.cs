using UnityEngine;

/// <summary>
/// The crystal of an ability slot on the player's HUD; it pulses when the slot fires.
/// </summary>
public class AbilityCrystalTweener : MonoBehaviour
{
    [SerializeField]
    private float duration = 0.3f;
    [SerializeField]
    private float pulseScale = 1.3f;

    private float timeLeft;
    private Vector3 startScale;

    private void Awake()
    {
        startScale = transform.localScale;
    }

    public void Play()
    {
        timeLeft = duration;
    }

    private void Update()
    {
        if (timeLeft > 0)
        {
            timeLeft = Mathf.Max(0, timeLeft - Time.deltaTime);
            // Swells to pulseScale halfway through and is back to its size at the end.
            float pulse = Mathf.Sin(Mathf.PI * (1 - timeLeft / duration));
            transform.localScale = startScale * Mathf.Lerp(1, pulseScale, pulse);
        }
    }
}
