using System;
using UnityEngine;

/// <summary>
/// What an Ability spawns when it fires: a projectile, a shockwave, a shield... Pooled results
/// are reused, so each Init method starts the result afresh. The Ability sends InitWithTarget or
/// InitWithPower as an RPC, so that every client starts it alike; an Enemy uses
/// InitWithTargetAsEnemy.
/// </summary>
public abstract class AbilityResult : MonoBehaviour
{
    /// <summary>
    /// Raised when the result is started. Some results raise it without a null check, so the
    /// Ability that spawns them listens.
    /// </summary>
    public abstract event EventHandler InitEvent;

    /// <summary>
    /// Raised when the result hits something.
    /// </summary>
    public abstract event EventHandler OnHitEvent;

    /// <summary>
    /// Starts the result from thisPos towards targetPos (an ability charged in Position mode).
    /// </summary>
    public abstract void InitWithTarget(int casterPlayerNumber, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot);

    /// <summary>
    /// Starts the result from thisPos along direction, with the charge power 0..1 (an ability
    /// charged in Power mode).
    /// </summary>
    public abstract void InitWithPower(int casterPlayerNumber, Vector3 direction, float power, Vector3 thisPos, Quaternion thisRot);

    /// <summary>
    /// Starts the result for an enemy, which has a layer but no player number.
    /// </summary>
    public abstract void InitWithTargetAsEnemy(int enemyLayer, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot);
}
