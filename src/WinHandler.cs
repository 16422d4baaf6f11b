using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WinHandler : Manager<WinHandler>
{
	public PlayerPun playerWinner;

    [SerializeField]
    private Animator winCanvas;

    /// <summary>
    /// While set, Update adds frame time to countdown until it reaches waitTimer.
    /// </summary>
    private bool startCountDown;
    private float waitTimer;
    private float countdown;
    private PhotonView pw;

	public bool DefendTheEyeWin;

	public List<GameObject> WinPositions = new List<GameObject>();

	public delegate void ReturnDelegate();

	public event ReturnDelegate ReturnEvent;

	void Start()
    {
        countdown = 0;
        startCountDown = false;
		PunBehaviourManager<IngameMatch>.Instance.WinEvent += PlayerWin;


		// A PhotonView assigned in advance is kept; otherwise the one on this object is used.
		if (pw == null)
        {
            pw = GetComponent<PhotonView>();
        }

    }

    void Update()
    {
        if (startCountDown)
        {
            countdown += Time.deltaTime;
            if (countdown >= waitTimer)
            {
                // Only the master sends the return RPC, but every client clears startCountDown, so
                // each win triggers it once.
                if (PhotonNetwork.isMasterClient)
                {
                    pw.RPC("ReturnAnimationDelayRPC", PhotonTargets.All, 3f);
                }
                startCountDown = false;
            }
        }
    }

    /// <summary>
    /// Handles IngameMatch's WinEvent; the master broadcasts it so every client plays the sequence.
    /// </summary>
    private void PlayerWin()
    {
        if (PhotonNetwork.isMasterClient)
        {
            pw.RPC("PlayerWinRPC", PhotonTargets.All);
        }
    }

    [PunRPC]
    public void PlayerWinRPC()
    {
        countdown = 0;
        startCountDown = true;
        // Seven seconds after the win, the master starts the return sequence.
        waitTimer = 7;

        // The win canvas plays its Win trigger now and its Return trigger two seconds later.
        StartCoroutine(WinAnimationDelay(2));
        Camera.main.GetComponent<Animator>().SetTrigger("TriggerWinAnimation");

		foreach (PlayerPun player in IngameMatch.Active.players)
		{
			player.wizard.CanControl = false;
			// WinPositions is indexed by playerNumber - 1: player 1 uses entry 0. There must be an
			// entry for the highest player number.
			player.wizard.RunToPoint(WinPositions[player.playerNumber - 1].transform, WinPositions[player.playerNumber - 1].transform.rotation);

			if (player != playerWinner) // if player is not the winning player display death animation for remaining players
            {
                Wizard wizard = player.wizard;
                wizard.Safe = true; // Set Safe = true here because otherwise Safe would only be true on the local client
                // Each non-winner is revived, placed directly on its spot and set to play the
                // death animation.
                wizard.Revive();
                wizard.transform.position = WinPositions[player.playerNumber - 1].transform.position;
                wizard.transform.rotation = WinPositions[player.playerNumber - 1].transform.rotation;
                wizard.animator.SetBool("Death", true);
                wizard.animator.SetTrigger("Died");
                wizard.CanControl = false;
            }
            // Health bars and player circles stay hidden until ReturnAnimationDelay turns them
            // back on.
            player.wizard.HealthBarGO.SetActive(false);
            player.wizard.PlayerCircleGO.SetActive(false);
        }

        // set winning player position as well as winning animation to loop
        if (playerWinner != null)
        {
			playerWinner.wizard.CanControl = false;
			playerWinner.wizard.transform.position = WinPositions[playerWinner.playerNumber - 1].transform.position;
			playerWinner.wizard.transform.rotation = WinPositions[playerWinner.playerNumber - 1].transform.rotation;
			playerWinner.wizard.animator.SetBool("Casting", true);
        }

        // winning animation for defending the eye
        if (IngameMatch.GameMode == GameMode.DefendTheEye && DefendTheEyeWin)
        {
            foreach (PlayerPun player in IngameMatch.Active.players)
            {
				player.wizard.CanControl = false;
				player.wizard.transform.position = WinPositions[player.playerNumber - 1].transform.position;
				player.wizard.transform.rotation = WinPositions[player.playerNumber - 1].transform.rotation;
				player.wizard.animator.SetBool("Casting", true);
            }
        }
    }

    /// <summary>
    /// Plays an animation for when someone wins
    /// </summary>
    private IEnumerator WinAnimationDelay(float delay)
    {
        // Uses the same Win then Return trigger pattern as ReturnAnimationDelay, but without
        // restoring the players.
        winCanvas.SetTrigger("Win");

        yield return new WaitForSeconds(delay);

        winCanvas.SetTrigger("Return");
    }

	/// <summary>
	/// Play the returning animation for the "WinCanvas" to reset players constraints and controls.
	/// </summary>
    [PunRPC]
    public void ReturnAnimationDelayRPC(float delay)
    {
        // Starts the coroutine locally on each client that receives the RPC; the delay arrives as
        // the RPC argument.
        StartCoroutine(ReturnAnimationDelay(delay));
    }

	/// <summary>
	/// Plays an animation when the match is returning.
	/// </summary>
	/// <param name="delay">The amount of time to wait before starting to play it</param>
    private IEnumerator ReturnAnimationDelay(float delay)
    {
        winCanvas.SetTrigger("Win");
        yield return new WaitForSeconds(delay);

        // Players are restored only after the Return trigger, once the delay has passed.
        winCanvas.SetTrigger("Return");

		foreach(PlayerPun player in IngameMatch.Active.players)
		{
			player.wizard.menuMoveToTarget = false;

			if(player != playerWinner)
			{
				player.wizard.animator.SetBool("Death", false);
			}
			else if (player == playerWinner)
			{
				player.wizard.animator.SetTrigger("Cast");
				player.wizard.animator.SetBool("Casting", false);
			}

			player.wizard.HealthBarGO.SetActive(true);
			player.wizard.PlayerCircleGO.SetActive(true);
			// Every player regains control, including the non-winners staged with the death
			// animation.
			player.wizard.CanControl = true;
			player.wizard.animator.SetTrigger("StopChannel");
		}

		// Raised last, so subscribers see controls and overlays already restored.
		if(ReturnEvent != null)
		{
			ReturnEvent.Invoke();
		}
    }

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		
	}
}
