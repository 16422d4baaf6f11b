using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a message to every player on this client for a few seconds and logs it. A new message
/// replaces the one showing.
/// </summary>
public class Announcer : Manager<Announcer>
{
    [SerializeField]
    private Text text;
    [SerializeField]
    private float showTime = 3;

    private float timeLeft;

    public void Announce(string message)
    {
        Debug.Log("Announcement: " + message);
        text.text = message;
        timeLeft = showTime;
    }

    void Update()
    {
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0)
            {
                text.text = string.Empty;
            }
        }
    }
}
