/*
 * Timed status effect that carries a speed multiplier.
 */
using UnityEngine;

public class SpeedEffect : StatusEffect
{
    public float SpeedMult { get; private set; }
    public SpeedEffect(float time, float speedMult) : base(time)
    {
        SpeedMult = speedMult;
    }
}
