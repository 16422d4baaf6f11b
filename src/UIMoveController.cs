/*
 * Turns a stick into discrete menu steps with auto-repeat, keeping a separate countdown per wizard
 * that Update lowers each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMoveController : InputController
{
  [SerializeField]
  private float retriggerTime = 0.2f;
  [SerializeField]
  private float deadzone = 0.4f;

  private Dictionary<Wizard, float> timers = new Dictionary<Wizard, float> ();

  public override void HandleDualAxis (Wizard target, Vector2 input) {
    if (!timers.ContainsKey (target)) {
      timers.Add (target, 0);
    }
    ShopUser shopUser = UIControllerUtil.FindShopUserFor (target);
    if (shopUser) 
    {
      // Dropping under the deadzone zeroes the timer, so the next push fires at once. For example,
      // (0.3, 0.3) has magnitude 0.42 and passes this test, but no axis exceeds 0.4, so only
      // SetCursor runs and the 0.2 s wait still starts.
      if (input.magnitude < deadzone) {
        // Like a keyboard input setting a stick position to 0, detect a neutral stick
        timers[target] = 0;
      }
      else if (timers[target] <= 0) {
        // The axis checks are independent, so a diagonal fires two moves in one step.
        if (input.x < -deadzone) {
          shopUser.InputMoveLeft ();
        }
        if (input.x > deadzone) {
          shopUser.InputMoveRight ();
        }
        if (input.y > deadzone) {
          shopUser.InputMoveUp ();
        }
        if (input.y < -deadzone) {
          shopUser.InputMoveDown ();
        }
        shopUser.SetCursor ();
        timers[target] = retriggerTime;
      }
    }
  }

  /// <summary>
  /// Lowers each wizard's countdown by the frame time until it reaches zero or below. The loop
  /// walks a copy of the keys so it does not enumerate the dictionary it writes to.
  /// </summary>
  void Update () {
    // decrement timers
    foreach (Wizard player in new List<Wizard>(timers.Keys)) {
      if (timers[player] > 0) {
        timers[player] -= Time.deltaTime;
      }
    }
  }
}
