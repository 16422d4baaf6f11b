/*
 * Lets a menu entry step through the connected monitors with left and right input, showing
 * "Display " plus the list index, and saves the chosen index to the "UnitySelectMonitor"
 * preference when settings are applied. Start copies Display.displays, hooks the UIMenuObject's
 * left and right events and the shared ApplySettings event, then selects the stored monitor. Each
 * step starts Delay, which clears selectReady for 0.2 seconds so a held input moves one entry at a
 * time. Applying a different index shows a restart warning for 1.5 seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System;
using System.Collections;
using System.Collections.Generic;

using Rewired;
using UnityEngine.UI;

public class DisplayChangeScript : MonoBehaviour
{
	[SerializeField] private List<Display> displays = new List<Display>();
	
	[SerializeField] private Text text;
	[SerializeField] private GameObject warningText;
	private UIMenuObject uiMenuObject;
	[SerializeField] private Display selectedDisplay;
	public Display SelectedDisplay
	{
		get { return selectedDisplay; }
		set
		{
			selectedDisplay = value;
			if(text != null)
			{
				// IndexOf returns the entry's position, so with three monitors the second one
				// reads "Display 1".
				text.text = "Display " + displays.IndexOf(selectedDisplay).ToString();
			}
		}
	}
	
	private bool selectReady;

	//display exampls {width = 1920, height = 1200, refreshRate = 59 }
	string ResToString(Resolution res) { return res.width +" x "+ res.height; }
	void Update ()
	{
	}
	
	private void Start ()
	{
		selectReady = true;
		foreach (var display in Display.displays)
		{
			displays.Add(display);
		}
		
		
		if(uiMenuObject == null)
		{
			uiMenuObject = GetComponent<UIMenuObject>();
		}
		
		// The apply hook is added only when a UIMenuObject is on this object, so without one the
		// settings event never reaches Apply.
		if(uiMenuObject != null)
		{
			uiMenuObject.InputLeftEvent += LeftDisplay;
			uiMenuObject.InputRightEvent += RightDisplay;
			Manager<SettingsEventHandler>.Instance.ApplySettings += Apply;
		}

		// The saved monitor is the one the game runs on.
		selectedDisplay = displays[PlayerPrefs.GetInt("UnitySelectMonitor", 0)];
		// Reassigning through the setter refreshes the label. The stored index must be below the
		// monitor count, or the list indexer throws.
		SelectedDisplay = selectedDisplay;

	}

	public void LeftDisplay()
	{
		MonoBehaviour.print("left input" + selectedDisplay.ToString());
		if (selectReady)
		{
			// Wraps around: with three monitors, stepping left from index 0 lands on index 2.
			if (displays.IndexOf(selectedDisplay) > 0)
			{
				SelectedDisplay = displays[displays.IndexOf(selectedDisplay) - 1];
				StartCoroutine(Delay(0.2f));
			}
			else
			{
				SelectedDisplay = displays[displays.Count - 1];
				StartCoroutine(Delay(0.2f));
			}
		}
		
	}

	public void RightDisplay()
	{
		MonoBehaviour.print("Right input" + selectedDisplay.ToString());
		if (selectReady)
		{
			// From the last index (2 of 3), a right step wraps back to 0.
			if (displays.IndexOf(selectedDisplay) < displays.Count - 1)
			{
				SelectedDisplay = displays[displays.IndexOf(selectedDisplay) + 1];
				StartCoroutine(Delay(0.2f));
			}
			else
			{
				SelectedDisplay = displays[0];
				StartCoroutine(Delay(0.2f));
			}
		}
	}
	
	public void Apply()
	{
		MonoBehaviour.print("Applying " + displays.IndexOf(selectedDisplay));
		// With no saved value the game is on the first monitor, so only another choice is written.
		if (PlayerPrefs.GetInt("UnitySelectMonitor", 0) != displays.IndexOf(selectedDisplay))
		{
			PlayerPrefs.SetInt("UnitySelectMonitor", displays.IndexOf(selectedDisplay));
			StartCoroutine(WarningText(1.5f));
		}
		
	}

	public IEnumerator Delay(float delay)
	{
		selectReady = false;
		yield return new WaitForSeconds(delay);
		selectReady = true;
	}

	public IEnumerator WarningText(float delay)
	{
		Manager<Announcer>.Instance.Announce("Restart required to apply settings");
		warningText.SetActive(true);
		yield return new WaitForSeconds(delay);
		warningText.SetActive(false);
	}
}
