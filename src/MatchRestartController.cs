using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Restarting needs a second press while no one has won; the count resets 3 seconds after release.
/// </summary>
public class MatchRestartController : InputController
{
    [SerializeField] private IngameMatch match;

    private int timesPressed = 0;
    private float timer = 0;
    private bool timerStarted = false;
    private bool pressReady = true;

    public override void HandleButton(Wizard target, bool inputIsDown, bool inputPressed, bool inputReleased)
    {
        if (inputPressed)
        {
            if (pressReady)
            { 
                timesPressed += 1;
                // Pressing stops the reset timer; releasing restarts it from zero.
                timerStarted = false;

                if (!match.MatchDone && timesPressed >= 2)
                {
                    match.MatchStart();
                }
                if (!match.MatchDone && timesPressed == 1)
                {
                    Manager<Announcer>.Instance.Announce("Nobody has won yet! Press again to Restart anyway");
                }

                //bad solution: There might me a better way, to wait for processes, while not using coroutines. 
                StartCoroutine(DelayCoroutine(1f));
            }
        }
        // Every pad's button comes here, so only a release starts the timer, not another pad at rest.
        else if (inputReleased)
        {
            timerStarted = true;
        }
    }

    public void Update()
    {
        //timer
        if (timerStarted) // start timer after release
        {
            timer += Time.deltaTime;
        }
        else
        {
            timer = 0;
        }

        if (timer >= 3) // deactivate, if too much time passed
        {
            timesPressed = 0;
        }
    }

    public IEnumerator DelayCoroutine(float delay)
    {
        pressReady = false;
        yield return new WaitForSeconds(delay);
        pressReady = true;
    }
}
