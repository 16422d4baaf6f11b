/*
 * Marks a spawn point busy for a set span of unscaled real time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
	public bool isSpawning = false;

	public IEnumerator startSpawning(float wait)
	{
		isSpawning = true;
		yield return new WaitForSecondsRealtime(wait);

		isSpawning = false;
	}


}
