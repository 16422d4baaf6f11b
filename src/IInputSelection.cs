using UnityEngine;
using InputEnums;

/// <summary>
/// The three overloads cover buttons, one-axis and two-axis input.
/// </summary>
public interface IInputSelection
{
    //This will be called when User press buttons
    bool DoAction(InputAction action, int playerNumber, ButtonState state);
    bool DoAction(InputAction action, int playerNumber, float axisMovement);
    bool DoAction(InputAction action, int playerNumber, float axisMovementX, float axisMovementY);

}
