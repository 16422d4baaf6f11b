using UnityEngine;

/// <summary>
/// Moves the movementtransform of a wizard.
/// This doubles up as resetting their moving animation bool.
/// </summary>
public class MovementController : InputController
{
  override public void HandleDualAxis (Wizard target, Vector2 input) {

    var tmpMove = new Vector3 (input.x, 0, -input.y);
    // Clamped so diagonals are no faster than straight moves, e.g. (1, 1) becomes about (0.71,
    // 0.71).
    tmpMove = Vector3.ClampMagnitude(tmpMove, 1);
    target.Move = tmpMove;
  }
}
