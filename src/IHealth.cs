/*
 * Contract for networked health: health, speed and slipperiness state, plus damage and push calls
 * that carry Photon message info.
 */
using UnityEngine;

public interface IHealth
{
    float Health { get; set; }
    Wizard LastDamagerWizard { get; set; }
    float MoveSpeedModifiers { get; set; }
    bool Slippery { get; set; }

    void TakeDamage(float damage, PhotonMessageInfo info);
    void Push(Vector3 direction, float strengthMult, float strengthIncreaseMult, PhotonMessageInfo info);
}
