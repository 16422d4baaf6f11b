using UnityEngine;

/// <summary>
/// The particles of a bat swing, which reflect projectiles as the bat does: the way the caster
/// looks, handing them to the bat's caster. The bat sets both fields when it is swung.
/// </summary>
public class BatParticleCollision : MonoBehaviour
{
    public BatterSwing BatParent;
    public Transform CasterLook;
}
