using System;
using UnityEngine;

/// <summary>
/// A bat swung by its caster. Tagged ReflectingObject, it makes Projectile fly back the way the
/// caster faces and hand itself to the caster. It stays with the caster for the swing.
/// </summary>
public class BatterSwing : AbilityResult
{
    [SerializeField]
    private float swingTime = 0.5f;

    private float timeLeft;

    public Wizard ThisCaster { get; private set; }

    public override event EventHandler InitEvent;
    // The bat reflects; Projectile handles what meets it.
    public override event EventHandler OnHitEvent;

    [PunRPC]
    public override void InitWithTarget(int casterPlayerNumber, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
    {
        Swing(casterPlayerNumber, thisPos, thisRot);
    }

    [PunRPC]
    public override void InitWithPower(int casterPlayerNumber, Vector3 direction, float power, Vector3 thisPos, Quaternion thisRot)
    {
        Swing(casterPlayerNumber, thisPos, thisRot);
    }

    /// <summary>
    /// An enemy has no wizard to swing the bat; the pooled object goes back unused.
    /// </summary>
    [PunRPC]
    public override void InitWithTargetAsEnemy(int enemyLayer, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
    {
        gameObject.SetActive(false);
    }

    private void Swing(int casterPlayerNumber, Vector3 thisPos, Quaternion thisRot)
    {
        transform.position = thisPos;
        transform.rotation = thisRot;
        gameObject.SetActive(true);
        ThisCaster = IngameMatch.GetPlayer(casterPlayerNumber).wizard;
        foreach (BatParticleCollision particles in GetComponentsInChildren<BatParticleCollision>(true))
        {
            particles.BatParent = this;
            particles.CasterLook = ThisCaster.transform;
        }
        timeLeft = swingTime;
        if (InitEvent != null)
        {
            InitEvent.Invoke(this, new EventArgs());
        }
    }

    private void Update()
    {
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    private void LateUpdate()
    {
        if (ThisCaster != null)
        {
            transform.position = ThisCaster.transform.position;
            transform.rotation = ThisCaster.transform.rotation;
        }
    }
}
