/*
 * Damages wizards outside this trigger. OnTriggerExit adds a wizard to playersOutside,
 * OnTriggerEnter removes it, and Update damages each listed living wizard every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class SafeZone : MonoBehaviour
{
	[SerializeField]
	private float timeToKill = 5f;
	private List<Wizard> playersOutside = new List<Wizard>();
	
	private void Update()
	{
		// Only the master sends the damage, which reaches every client.
		if (PhotonNetwork.inRoom && PhotonNetwork.isMasterClient)
		{
			// Loops over a copy so that dead or destroyed wizards can be removed inside the loop.
			foreach (Wizard wizard in new List<Wizard>(playersOutside))
			{
				if (wizard && !wizard.Dead)
				{
					// Each frame's damage totals 100 over timeToKill seconds: with 5 s and 0.02 s
					// frames, each call sends 0.4.
					wizard.pw.RPC("TakeDamage", PhotonTargets.All, Time.deltaTime / timeToKill * 100);
				}
				else
				{
					playersOutside.Remove(wizard);
				}
			}
		}
	}

	
	private void OnTriggerExit(Collider other)
	{
		Wizard wizard = other.GetComponent<Wizard>();
		if (wizard && !playersOutside.Contains(wizard))
		{
			playersOutside.Add(wizard);
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		Wizard wizard = other.GetComponent<Wizard>();
		if (wizard)
		{
			playersOutside.Remove(wizard);
		}
	}
}
