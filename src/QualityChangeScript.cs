/*
 * Lets a menu entry cycle through Unity's quality level names with left and right input, showing
 * the selected name, and applies it when the shared ApplySettings event fires. Start copies
 * QualitySettings.names and selects the active level. Hooking the events and the 0.2 second Delay
 * input gate work as in the display selector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System;
using System.Collections;
using System.Collections.Generic;

using Rewired;
using UnityEngine.UI;

public class QualityChangeScript : MonoBehaviour
{
	private List<string> qualityList = new List<string>();

	[SerializeField] private Text text;
	private UIMenuObject uiMenuObject;
	[SerializeField] private string selectedQuality;
	public string SelectedQuality
	{
		get { return selectedQuality; }
		set
		{
			selectedQuality = value;
			if(text != null)
			{
				text.text = selectedQuality;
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
		foreach (var quality in QualitySettings.names)
		{
			qualityList.Add(quality);
		}
		
		if(uiMenuObject == null)
		{
			uiMenuObject = GetComponent<UIMenuObject>();
		}
		
		if(uiMenuObject != null)
		{
			uiMenuObject.InputLeftEvent += LeftDisplay;
			uiMenuObject.InputRightEvent += RightDisplay;
			Manager<SettingsEventHandler>.Instance.ApplySettings += Apply;
		}

		// GetQualityLevel is an index into QualitySettings.names, so this picks the active level's
		// name.
		selectedQuality = qualityList[QualitySettings.GetQualityLevel()];
		
		SelectedQuality = selectedQuality;
	}

	public void LeftDisplay()
	{
		MonoBehaviour.print("left input" + selectedQuality.ToString());
		if (selectReady)
		{
			// Position is found by name, so if two levels shared a name, IndexOf would always
			// return the first of them.
			if (qualityList.IndexOf(selectedQuality) > 0)
			{
				SelectedQuality = qualityList[qualityList.IndexOf(selectedQuality) - 1];
				StartCoroutine(Delay(0.2f));
			}
			else
			{
				SelectedQuality = qualityList[qualityList.Count - 1];
				StartCoroutine(Delay(0.2f));
			}
		}
		
	}

	public void RightDisplay()
	{
		MonoBehaviour.print("Right input" + selectedQuality);
		if (selectReady)
		{
			if (qualityList.IndexOf(selectedQuality) < qualityList.Count - 1)
			{
				SelectedQuality = qualityList[qualityList.IndexOf(selectedQuality) + 1];
				StartCoroutine(Delay(0.2f));
			}
			else
			{
				SelectedQuality = qualityList[0];
				StartCoroutine(Delay(0.2f));
			}
		}
	}
	
	public void Apply()
	{
		MonoBehaviour.print("Applying Quality");

		// The chosen name is turned back into its index. Passing true also applies the expensive
		// changes.
		QualitySettings.SetQualityLevel(qualityList.IndexOf(selectedQuality), true);
	}


	public IEnumerator Delay(float delay)
	{
		selectReady = false;
		yield return new WaitForSeconds(delay);
		selectReady = true;
	}
}
