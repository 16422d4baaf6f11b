using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot's pop-up over the wizard: when the slot fires, the spell's picture shows, swells and
/// fades away.
/// </summary>
public class AbilityTweener : MonoBehaviour
{
    public Image abilityImage;
    [SerializeField]
    private float duration = 0.6f;
    [SerializeField]
    private float popScale = 1.5f;

    private float timeLeft;

    public void Play()
    {
        timeLeft = duration;
        abilityImage.gameObject.SetActive(true);
    }

    private void Update()
    {
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            float t = 1 - timeLeft / duration;
            abilityImage.transform.localScale = Vector3.one * Mathf.Lerp(1, popScale, t);
            Color color = abilityImage.color;
            color.a = 1 - t;
            abilityImage.color = color;
            if (timeLeft <= 0)
            {
                abilityImage.gameObject.SetActive(false);
            }
        }
    }
}
