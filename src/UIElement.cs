/*
 * Moves a player's menu selection. For an Up action, it asks the InputHandler to switch that
 * player's selection to newSelectionObject and reports the input as handled.
 */
using UnityEngine;

[RequireComponent(typeof(UIMenuObject))]
public class UIElement : MonoBehaviour, IInputSelection
{
    public GameObject newSelectionObject;

    public bool DoAction(InputEnums.InputAction action, int playerNumber, InputEnums.ButtonState state)
    {
        switch (action)
        {
            case InputEnums.InputAction.Up:
                Manager<InputHandler>.Instance.SwitchSelection(newSelectionObject, playerNumber);

                return true;
            // Down, Left and Right return true without doing anything, so they are consumed here.
            // Any other action returns false.
            case InputEnums.InputAction.Down:

                return true;
            case InputEnums.InputAction.Left:

                return true;
            case InputEnums.InputAction.Right:

                return true;
            default:

                break;
        }

        return false;
    }

    /// <summary>
    /// Both axis overloads return false, so axis input never counts as handled by this element.
    /// </summary>
    public bool DoAction(InputEnums.InputAction action, int playerNumber, float axisMovement)
    {
        return false;
    }

    public bool DoAction(InputEnums.InputAction action, int playerNumber, float axisMovementX, float axisMovementY)
    {
        return false;
    }
}
