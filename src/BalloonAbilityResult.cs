using System;
using UnityEngine;

/// <summary>
/// A balloon that lifts its caster off the ground. While it flies the wizard is not held to the
/// ground and cannot cast. It pops when its time is up or, at once, when the wizard takes damage;
/// the wizard then drops back to the ground.
/// </summary>
public class BalloonAbilityResult : AbilityResult
{
    [SerializeField]
    private float flyTime = 3;
    [SerializeField]
    private float flyHeight = 2;

    private float timeLeft;
    private Wizard caster;

    public override event EventHandler InitEvent;
    // The balloon carries; it hits nothing.
    public override event EventHandler OnHitEvent;

    [PunRPC]
    public override void InitWithTarget(int casterPlayerNumber, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
    {
        Inflate(casterPlayerNumber, thisPos, thisRot);
    }

    [PunRPC]
    public override void InitWithPower(int casterPlayerNumber, Vector3 direction, float power, Vector3 thisPos, Quaternion thisRot)
    {
        Inflate(casterPlayerNumber, thisPos, thisRot);
    }

    /// <summary>
    /// An enemy has no wizard to lift; the pooled object goes back unused.
    /// </summary>
    [PunRPC]
    public override void InitWithTargetAsEnemy(int enemyLayer, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
    {
        gameObject.SetActive(false);
    }

    private void Inflate(int casterPlayerNumber, Vector3 thisPos, Quaternion thisRot)
    {
        transform.position = thisPos;
        transform.rotation = thisRot;
        gameObject.SetActive(true);
        caster = IngameMatch.GetPlayer(casterPlayerNumber).wizard;
        caster.balloon = this;
        caster.CanFly = true;
        caster.transform.position += Vector3.up * flyHeight;
        timeLeft = flyTime;
        if (InitEvent != null)
        {
            InitEvent.Invoke(this, new EventArgs());
        }
    }

    private void Update()
    {
        if (caster != null)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0)
            {
                Pop();
            }
        }
    }

    private void LateUpdate()
    {
        if (caster != null)
        {
            transform.position = caster.transform.position;
        }
    }

    /// <summary>
    /// Damage is taken on the wizard owner's client only, so the pop is sent to every client.
    /// </summary>
    public void InstantPop()
    {
        if (PhotonNetwork.inRoom)
        {
            GetComponent<PhotonView>().RPC("Pop", PhotonTargets.All);
        }
        else
        {
            Pop();
        }
    }

    [PunRPC]
    private void Pop()
    {
        if (caster != null)
        {
            caster.CanFly = false;
            if (caster.balloon == this)
            {
                caster.balloon = null;
            }
            caster = null;
        }
        gameObject.SetActive(false);
    }
}
