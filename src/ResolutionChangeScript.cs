/*
 * Lets a menu entry step through the resolutions the screen reports, with a toggle for full
 * screen, and applies both when ApplyResSettings fires. Start copies Screen.resolutions, hooks the
 * UIMenuObject input and the apply event, sets the toggle from Screen.fullScreen and seeds the
 * selection from the current screen size. ApplyResolution calls Screen.SetResolution and copies
 * the choice into the ResolutionScriptableCreater asset. Steps are gated by the same 0.2 second
 * Delay as the other selectors.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System;
using System.Collections;
using System.Collections.Generic;

using Rewired;
using UnityEngine.UI;

public class ResolutionChangeScript : MonoBehaviour
{
	[SerializeField] private List<Resolution> resolutions = new List<Resolution>();

	public Toggle fullScreenToggle;
	private bool fullScreen;
	
	[SerializeField] private Text text;
	private UIMenuObject uiMenuObject;
	[SerializeField] private Resolution selectedResolution;

	[SerializeField] private ResolutionScriptableCreater previousRes;


	public Resolution SelectedResolution
	{
		get { return selectedResolution; }
		set
		{
			selectedResolution = value;
			if(text != null)
			{
				text.text = selectedResolution.ToString();
			}
		}
	}
	
	private bool selectReady;

	//display exampls {width = 1920, height = 1200, refreshRate = 59 }
	string ResToString(Resolution res) { return res.width +" x "+ res.height; }
	void Update ()
	{
	}
	
	void Awake()
	{
	}

	private void Start ()
	{
		selectReady = true;
		foreach (var res in Screen.resolutions)
		{
			resolutions.Add(res);
		}
		
		
		if(uiMenuObject == null)
		{
			uiMenuObject = GetComponent<UIMenuObject>();
		}
		
		if(uiMenuObject != null)
		{
			uiMenuObject.InputLeftEvent += LeftRes;
			uiMenuObject.InputRightEvent += RightRes;
			Manager<SettingsEventHandler>.Instance.ApplyResSettings += ApplyResolution;
		}

		if (Screen.fullScreen)
		{
			fullScreenToggle.isOn = true;
		}
		else
		{
			fullScreenToggle.isOn = false;
		}

		// Only width and height are replaced. The struct's other fields keep their serialized
		// values, and IndexOf compares the whole struct.
		selectedResolution.height = Screen.height;
		selectedResolution.width = Screen.width;
		
		SelectedResolution = selectedResolution;

	}

	public void LeftRes()
	{
		MonoBehaviour.print("left input");
		if (selectReady)
		{
			// When the current value isn't in the list, IndexOf returns -1. LeftRes then jumps to
			// the last entry, and RightRes to index 0.
			if (resolutions.IndexOf(selectedResolution) > 0)
			{
				SelectedResolution = resolutions[resolutions.IndexOf(selectedResolution) - 1];
				StartCoroutine(Delay(0.2f));
			}
			else
			{
				SelectedResolution = resolutions[resolutions.Count - 1];
				StartCoroutine(Delay(0.2f));
			}
		}
		
	}

	public void RightRes()
	{
		MonoBehaviour.print("Right input");
		if (selectReady)
		{
			if (resolutions.IndexOf(selectedResolution) < resolutions.Count - 1)
			{
				SelectedResolution = resolutions[resolutions.IndexOf(selectedResolution) + 1];
				StartCoroutine(Delay(0.2f));
			}
			else
			{
				SelectedResolution = resolutions[0];
				StartCoroutine(Delay(0.2f));
			}
		}
	}
	

	public void ApplyResolution()
	{
		MonoBehaviour.print("UI Mode selection, selected");
		// fullScreenToggle and previousRes are used directly, so both must be assigned in the
		// Inspector before settings are applied.
		if (fullScreenToggle.isOn)
		{
			fullScreen = true;
		}
		else
		{
			fullScreen = false;
		}
		Screen.SetResolution(selectedResolution.width, selectedResolution.height, fullScreen);
		previousRes.SelectedResolution = selectedResolution;
	}


	public IEnumerator Delay(float delay)
	{
		selectReady = false;
		yield return new WaitForSeconds(delay);
		selectReady = true;
	}
}
