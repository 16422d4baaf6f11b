using UnityEngine;

/// <summary>
/// Aiming component.
/// Can respond to axis input.
/// </summary>
public class AimingController : InputController
{
  override public void HandleDualAxis (Wizard target, Vector2 input) {
    if(input != Vector2.zero) {
        Vector3 aimDirection = new Vector3 (input.x, 0, -input.y);
        // Slerp by deltaTime times 30 eases toward the stick direction instead of snapping; stick
        // y is flipped to world z.
        target.transform.rotation = Quaternion.Slerp (target.transform.rotation, Quaternion.LookRotation (aimDirection, Vector3.up), Time.deltaTime * 30f); //30, instead of 50, because it's smoother
    }
  }
}
