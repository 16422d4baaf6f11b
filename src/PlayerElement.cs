/*
 * Implements IInputSelection by logging the direction it receives. The button-state and
 * single-axis overloads return true for Up, Down, Left and Right and false for any other action;
 * the two-axis overload always returns false.
 */
using InputEnums;
using UnityEngine;
using UnityEngine.UI;

public class PlayerElement : MonoBehaviour, IInputSelection
{
    public GameObject newSelectionObject;

    /// <summary>
    /// playerNumber and state are not read, so Down, Hold and Released all log the same way.
    /// </summary>
    public bool DoAction(InputAction action, int playerNumber, ButtonState state)
    {
        switch (action)
        {
            case InputAction.Up:
                Debug.Log("Up");
                return true;
            case InputAction.Down:
                Debug.Log("Down");
                return true;
            case InputAction.Left:
                Debug.Log("Left");
                return true;
            case InputAction.Right:
                Debug.Log("Right");
                return true;
        }

        return false;
    }

    public bool DoAction(InputAction action, int playerNumber, float axisMovement)
    {
        switch (action)
        {
            case InputAction.Up:
                // The axis value is appended to the direction name, so 0.5 on Up logs "Up0.5".
                Debug.Log("Up" + axisMovement);
                return true;
            case InputAction.Down:
                Debug.Log("Down" + axisMovement);
                return true;
            case InputAction.Left:
                Debug.Log("Left" + axisMovement);
                return true;
            case InputAction.Right:
                Debug.Log("Right" + axisMovement);
                return true;
        }
        return false;
    }

    public bool DoAction(InputEnums.InputAction action, int playerNumber, float axisMovementX, float axisMovementY)
    {
        return false;
    }
}
