using UnityEngine;

/// <summary>
/// Abilities component.
/// Can respond to button input.
/// </summary>
public class AttackController : InputController
{
  [SerializeField]
  private int abilityIndex;

  /// <summary>
  /// Button input is accepted but currently does nothing.
  /// </summary>
  override public void HandleButton (Wizard target, bool inputIsDown, bool inputPressed, bool inputReleased) {
  }
}
