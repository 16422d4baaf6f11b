using UnityEngine;

/// <summary>
/// A generic class for accepting input and sending it to a wizard
/// This allows controllers to be quickly switched on and off, or dynamically monitor
/// the inputs they receive.
/// </summary>
public abstract class InputController : MonoBehaviour
{
  /// <summary>
  /// Empty defaults let each controller override only the input kind it uses.
  /// </summary>
  virtual public void HandleButton (Wizard target, bool inputIsDown, bool inputPressed, bool inputReleased) { }

  virtual public void HandleSingleAxis (Wizard target, float input) {}

  virtual public void HandleDualAxis (Wizard target, Vector2 input) { }
}
