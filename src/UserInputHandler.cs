/*
 * Each frame, this reads every player's joystick axes and buttons and passes them, with that
 * player's Wizard, to whichever InputController is assigned to each control. Input names are built
 * by appending the player number, so "A" for player 2 reads "A2". Axes used as buttons keep a
 * per-player pressed flag in bool arrays that Start sizes, so Start must run before Update.
 * Comparing each frame's reading with that flag yields the down and up events. Controls with no
 * controller assigned are skipped, and a player slot with no wizard gets no input.
 */
using System.Linq;
using UnityEngine;

// Handles user inputs on a local client and calls methods on Wizard object


public class UserInputHandler : MonoBehaviour {
	
	[Header ("Sticks")]
	[SerializeField] private InputController leftStick;
	[SerializeField] private InputController rightStick;
	
	[Header("D-Pad")]
	[SerializeField] private InputController dPadLeft;
	[SerializeField] private InputController dPadRight;
	[SerializeField] private InputController dPadUp;
	[SerializeField] private InputController dPadDown;
	[SerializeField] private InputController dPadAxis;

	
	[Header ("Buttons")]
	[SerializeField] private InputController a;
	[SerializeField] private InputController b;
	[SerializeField] private InputController x;
	[SerializeField] private InputController y;
	[SerializeField] private InputController start;
	[SerializeField] private InputController back;
	
	[Header ("Bumpers/Triggers")]
	[SerializeField] private InputController leftTrigger;
	[SerializeField] private InputController rightTrigger;
	[SerializeField] private InputController leftBumber;
	[SerializeField] private InputController rightBumber;
	
	/// <summary>
	/// Readings below this count as rest: SingleAxis tests the signed value, DualAxis tests the
	/// vector length and AxisAsButton tests the press threshold.
	/// </summary>
	[SerializeField] private float axisDeadzone = 0.1f;
	
	/// <summary>
	/// Update overwrites this with the joystick count every frame, so a value set through Sticks
	/// lasts only until then.
	/// </summary>
	private int sticks;
	public int Sticks
	{
		get { return sticks; }
		set { sticks = value; }
	}
	
	// state of axes as buttons
	private bool[] leftTState;
	/// <summary>
	/// Indexed by zero-based player index; true while the axis was past the deadzone on the last
	/// check.
	/// </summary>
	private bool[] rightTState;
	
	private bool[] dPadLeftState;
	private bool[] dPadRightState;
	private bool[] dPadUpState;
	private bool[] dPadDownState;
	
	void Start()
	{
		// The arrays take the player count at this moment.
		int playerCount = IngameMatch.PlayerCount;
		
		// initialize states
		leftTState = new bool[playerCount];
		rightTState = new bool[playerCount];
		
		dPadLeftState = new bool[playerCount];
		dPadRightState = new bool[playerCount];
		dPadUpState = new bool[playerCount];
		dPadDownState = new bool[playerCount];
	}
	
	// Update is called once per frame
	void Update () {
		// get number of connected joysticks
	    sticks = Input.GetJoystickNames().Length;
		
		// loop to handle connected controllers
		for (int i = 0; i < sticks || i < IngameMatch.PlayerCount; i++)
		{
			// The loop runs up to the larger of the joystick count and the player count.
			HandleController(i);
		}
	}
	
	private void HandleController(int i)
	{
		// Index 0 becomes player 1, whose inputs are named like "A1".
		int pNum = (i+1); // joystick 1 is for player 1 - start from index 1, not 0
		
		Wizard wiz = null;
		
		if (IngameMatch.GetPlayer(pNum)) 
		{
			wiz = IngameMatch.GetPlayer(pNum).wizard;
		}
		
		if (wiz != null) 
		{ 
		    // sticks
            if (leftStick)
            {
				DualAxis(leftStick, wiz, "LeftStick", pNum);
            }
            if (rightStick)
            {
				DualAxis(rightStick, wiz, "RightStick", pNum);
            }
			
			// d-pad as buttons
            if(dPadRight)
            {
				// Left and right both read "DPadX"; the left one negates it so only the negative
				// half counts as its press.
				AxisAsButton(dPadRight, wiz, "DPadX", pNum, ref dPadRightState[i]);
            }
            if(dPadLeft)
            {
				AxisAsButton(dPadLeft, wiz, "DPadX", pNum, ref dPadLeftState[i], true);
            }
            if(dPadUp)
            {
				AxisAsButton(dPadUp, wiz, "DPadY", pNum, ref dPadUpState[i]);
            }
            if(dPadDown)
            {
				AxisAsButton(dPadDown, wiz, "DPadY", pNum, ref dPadDownState[i], true);
            }
			
			// d-pad as axis
            if(dPadAxis)
            {
				DualAxis(dPadAxis, wiz, "DPad", pNum); 
            }
			
			// buttons
            if(a)
            {
				Btn(a, wiz, "A", pNum);
			}
			if(b)
			{
				Btn(b, wiz, "B", pNum);
			}
			if(x)
			{
				Btn(x, wiz, "X", pNum);
			}
			if(y)
			{
				Btn(y, wiz, "Y", pNum);
			}
			if(start)
			{
				Btn(start, wiz, "Start", pNum);
			}
			if(back)
			{
				Btn(back, wiz, "Back", pNum);
			}
			
			if(leftTrigger)
			{
				// Both triggers share one "Triggers" axis, left on the positive half and right on
				// the negated half, and each sends an analog value and a button event.
				SingleAxis(leftTrigger, wiz, "Triggers", pNum);
				AxisAsButton(leftTrigger, wiz, "Triggers", pNum, ref leftTState[i]);
			}
			if(rightTrigger)
			{
				SingleAxis(rightTrigger, wiz, "Triggers", pNum, true);
				AxisAsButton(rightTrigger, wiz, "Triggers", pNum, ref rightTState[i], true);
			}
            if (leftBumber)
            {
				Btn(leftBumber, wiz, "LeftBumber", pNum);
            }
			if(rightBumber)
			{
				Btn(rightBumber, wiz, "RightBumber", pNum);
			}
		}
	}
	
	// handles inputs from a button axes
	private void Btn(InputController c, Wizard p, string btnName, int pNum)
	{
		string btn = btnName + pNum;
		
		c.HandleButton(p, Input.GetButton(btn), Input.GetButtonDown(btn), Input.GetButtonUp(btn));
	}
	
	// handles inputs from a singular axis (i.e. handles an inverted trigger)
	private void SingleAxis(InputController c, Wizard p, string axisName, int pNum, bool negative = false)
	{
		// With negative set, a raw -0.6 becomes 0.6 and passes; a trigger resting at -1 without
		// negation falls below the deadzone and becomes 0.
		float val = Input.GetAxis(axisName + pNum);
		
		if (negative)
			val = -val;
		
		// handle drop-ins (trigger rests at -1)
		if (val < axisDeadzone)
			val = 0;
		
		c.HandleSingleAxis(p, Mathf.Clamp(val, 0, 1));
	}
	
	// handles inputs from a dual axis (i.e. sticks, d-pad as axis)
	private void DualAxis(InputController c, Wizard p, string axisNameBefXY, int pNum)
	{
		float x = Input.GetAxis(axisNameBefXY + "X" + pNum);
		float y = Input.GetAxis(axisNameBefXY + "Y" + pNum);
		
		// The deadzone uses the vector length, so (0.05, 0.05) at about 0.07 is zeroed while
		// (0.08, 0.08) at about 0.113 passes.
		Vector2 axes = new Vector2(Mathf.Clamp(x, -1, 1), Mathf.Clamp(y, -1, 1));
		
		// zero movement if axes are near zero
		if (axes.magnitude < axisDeadzone)
			axes = Vector2.zero;
	
		c.HandleDualAxis(p, axes);
	}
	
	// handles input from pulling a stick in a direction as a button
	private void AxisAsButton(InputController c, Wizard p, string axisName, int pNum, ref bool state, bool negative = false)
	{
		float val = Input.GetAxis(axisName + pNum);
		
		if (negative)
			val = -val;
		
		// Clamping drops the opposite direction, so a pull the other way reads as released.
		val = Mathf.Clamp(val, 0, 1);
		bool axisDown = val > axisDeadzone;
		
		bool down, up;
		down = up = false;
		
		// Going from 0.05 to 0.5 gives down once, holding gives neither, and returning to 0 gives
		// up once.
		if (axisDown && !state)
		{
			state = true;
			down = true;
		}
		if (!axisDown && state)
		{
			state = false;
			up = true;
		}
		// axisDown is the held flag for every frame, separate from the one-frame edges.
		c.HandleButton(p, axisDown, down, up);
	}
}
