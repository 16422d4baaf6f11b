using System;
using UnityEngine;

/// <summary>
/// A speed boost that goes with its caster and pushes away whoever it runs into. It ends when its
/// time is up, when a projectile hits it (the caster takes that hit), or when the wizard is reset,
/// through ResetMoveSpeed.
/// </summary>
public class PushingSpeedBoost : AbilityResult
{
    [SerializeField]
    private float speedIncrease = 10;
    [SerializeField]
    private float lifeTime = 3;
    [SerializeField]
    private float pushStrengthMult = 1;
    [SerializeField]
    private float strengthIncreaseMult = 1;

    private float timeLeft;
    private bool boosting;

    public Wizard Caster { get; private set; }

    public override event EventHandler InitEvent;
    public override event EventHandler OnHitEvent;

    [PunRPC]
    public override void InitWithTarget(int casterPlayerNumber, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
    {
        Boost(casterPlayerNumber, thisPos, thisRot);
    }

    [PunRPC]
    public override void InitWithPower(int casterPlayerNumber, Vector3 direction, float power, Vector3 thisPos, Quaternion thisRot)
    {
        Boost(casterPlayerNumber, thisPos, thisRot);
    }

    /// <summary>
    /// An enemy has no wizard to speed up; the pooled object goes back unused.
    /// </summary>
    [PunRPC]
    public override void InitWithTargetAsEnemy(int enemyLayer, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
    {
        gameObject.SetActive(false);
    }

    private void Boost(int casterPlayerNumber, Vector3 thisPos, Quaternion thisRot)
    {
        transform.position = thisPos;
        transform.rotation = thisRot;
        gameObject.SetActive(true);
        Caster = IngameMatch.GetPlayer(casterPlayerNumber).wizard;
        Caster.psb = this;
        Caster.MoveSpeedModifiers += speedIncrease;
        boosting = true;
        timeLeft = lifeTime;
        if (InitEvent != null)
        {
            InitEvent.Invoke(this, new EventArgs());
        }
    }

    /// <summary>
    /// Ends the boost: takes back the speed it gave, once, and goes back to the pool.
    /// </summary>
    [PunRPC]
    public void ResetMoveSpeed()
    {
        if (boosting)
        {
            boosting = false;
            Caster.MoveSpeedModifiers -= speedIncrease;
            if (Caster.psb == this)
            {
                Caster.psb = null;
            }
        }
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (boosting)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0)
            {
                ResetMoveSpeed();
            }
        }
    }

    private void LateUpdate()
    {
        if (boosting)
        {
            transform.position = Caster.transform.position;
            transform.rotation = Caster.transform.rotation;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the owner pushes, through the RPC, so that the push lands once.
        if (boosting && GetComponent<PhotonView>().isMine && other.GetComponent<IHealth>() != null && other.GetComponent<Wizard>() != Caster)
        {
            other.GetComponent<PhotonView>().RPC("Push", PhotonTargets.All, other.transform.position - transform.position, pushStrengthMult, strengthIncreaseMult);
            if (OnHitEvent != null)
            {
                OnHitEvent.Invoke(this, new EventArgs());
            }
        }
    }
}
