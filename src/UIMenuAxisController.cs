/*
 * Counts down one timer per Wizard each frame, stopping each at zero or just below.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.EventSystems;

public class UIMenuAxisController : InputController
{
	[SerializeField] private float retriggerTime = 0.2f;
	[SerializeField] private float deadzone = 0.4f;

	private Dictionary<Wizard, float> timers = new Dictionary<Wizard, float>();

	/// <summary>
	/// Walks a copy of the keys so it can write timers without invalidating the dictionary's
	/// enumerator.
	/// </summary>
	private void Update()
	{
		// Go through timers and lower if > 0
		foreach (var wizard in new List<Wizard>(timers.Keys))
		{
			if (timers[wizard] > 0)
			{
				timers[wizard] -= Time.deltaTime;
			}
		}
	}
}
