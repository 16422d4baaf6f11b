using System;

/// <summary>
/// Multipliers a match applies to its wizards, enemies and spells. Every one defaults to 1, so a
/// match without mutators plays unchanged.
/// </summary>
[Serializable]
public class Mutators
{
    public float ChargeSpeedMult = 1;
    public float DamageMult = 1;
    public float MoveSpeedMult = 1;
    public float MovementDragMult = 1;
    public float ProjectileExplosionSizeMult = 1;
    public float ProjectileSizeMult = 1;
    public float ProjectileSpeedMult = 1;
    public float PushMult = 1;
}
