/*
 * ScriptableObject asset, made from the Dataholders/ResolutionHolder menu, that stores the last
 * resolution the resolution selector applied. It also holds a screen width and height as floats
 * with plain accessors.
 */
using UnityEngine;
using Rewired;

[CreateAssetMenu(fileName = "Item", menuName = "Dataholders/ResolutionHolder", order = 0)]
public class ResolutionScriptableCreater : ScriptableObject
{
	[SerializeField] private Resolution selectedResolution;

	public Resolution SelectedResolution
	{
		get { return selectedResolution; }
		set
		{
			selectedResolution = value;
		}
	}

	private float screenWidth;
	
	public float ScreenWidth
	{
		get { return screenWidth; }
		set {screenWidth = value;}
	}

	private float screenHeight;
	
	public float ScreenHeight
	{
		get { return screenHeight; }
		set {screenHeight = value;}
	}
	
	
	
	void Start ()
	{

	}
	private void Update ()
	{
	}
	
}
