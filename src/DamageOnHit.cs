using UnityEngine;

/// <summary>
/// The damage of a projectile: what it takes off the shields it hits, and what the player it hits
/// takes. Projectile raises OnHit without a null check, so every projectile needs this listener.
/// </summary>
[RequireComponent(typeof(Projectile))]
public class DamageOnHit : MonoBehaviour
{
    [SerializeField]
    private float damageAmount = 10;

    public float DamageAmount
    {
        get { return damageAmount; }
    }

    private void Awake()
    {
        GetComponent<Projectile>().OnHit += DealDamage;
    }

    private void DealDamage(object sender, Projectile.ProjectileHitArgs e)
    {
        // Every client sees the hit; only the projectile's owner sends the damage, so that it
        // lands once.
        Component playerHit = e.PlayerHit as Component;
        if (playerHit != null && GetComponent<PhotonView>().isMine)
        {
            playerHit.GetComponent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, damageAmount);
        }
    }
}
