/*
 * Pooled effect that spawns a second pooled ability. InitWithTarget, sent by RPC, places and
 * activates it and stores the target and caster. Update counts its life, and on the owning client
 * it spawns the ability once, hands ownership to the caster and re-sends InitWithTarget with the
 * same target to every client. LateUpdate pins the effect to the target's x and z each frame. The
 * object deactivates itself once lifeTime has passed.
 */
using System;
using UnityEngine;

public class SpawnEffect : AbilityResult
{
	[SerializeField, Tooltip("The lifetime before spawning the ability")] 
    private float lifeTime; // the time the aoe should be alive 
	/// <summary>
	/// Set by InitWithTarget but not read here.
	/// </summary>
	private bool spawned;
	
	//this variable is used to not spawn the ability multiple times
	private bool whaleSpawned;
	// the current time the aoe has been alive 
	private float timerLife;
	
	private float whaleDelay;

	[SerializeField] private Vector3 target;

	[SerializeField] private Vector3 offset;

	private Wizard thisCaster;

	[SerializeField, Tooltip("The Ability the effect should spawn")] 
	private Projectile abilityToSpawn;

	private void Start()
	{
		whaleSpawned = false;
		timerLife = 0f; //reset the timer everytime it starts
	}

	void Update()
    {
        // The timer is reset both on enable and on InitWithTarget, so a pooled instance starts
        // counting from zero on each reuse.
        timerLife += Time.deltaTime;

		if (timerLife >= lifeTime)
		{
			gameObject.SetActive(false);
		}

		// Only the PhotonView owner spawns, and whaleSpawned keeps it to one spawn until the next
		// reset.
		if(timerLife >= whaleDelay && GetComponent<PhotonView>().isMine && !whaleSpawned)
		{
			whaleSpawned = true;
			GameObject holder = Manager<PoolManager>.Instance.GetAbility(abilityToSpawn.name).gameObject;

			// Ownership goes to the caster before activation, so the caster's client owns the
			// spawned ability.
			if (thisCaster != null)
				holder.GetComponent<PhotonView>().TransferOwnership(thisCaster.pw.ownerId);

			holder.SetActive(true);

			holder.transform.position = transform.position;
			holder.transform.rotation = transform.rotation;

			if(thisCaster != null)
			{
				holder.GetComponent<PhotonView>().RPC("InitWithTarget", PhotonTargets.All, thisCaster.PlayerNumber, target, gameObject.transform.position, gameObject.transform.rotation);
			}
			else
			{
				// Without a caster no init RPC is sent, and the target becomes the current
				// position, so LateUpdate leaves the effect in place.
				target = transform.position;
			}

			// Multiplies the pooled object's existing scale by the match mutator.
			holder.transform.localScale *= IngameMatch.Mutators.ProjectileSizeMult;
        }
	}

	//Resets the timers when the GameObject is enabled
	private void OnEnable()
	{
		Start();
	}

	void LateUpdate()
	{
		transform.position = new Vector3(target.x, 20.99f, target.z); // Stick to ground fix error on whale placement
	}

    [PunRPC]
	public override void InitWithTarget(int casterPlayerNumber, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
	{
		gameObject.transform.position = thisPos;
		gameObject.transform.rotation = thisRot;

		// Activating here fires OnEnable, which resets the timer and spawn flag before the values
		// below are stored.
		gameObject.SetActive(true);

		if (InitEvent != null)
		{
			InitEvent.Invoke(this, new EventArgs());
		}

		// This target is both where LateUpdate pins the effect and what is forwarded to the
		// spawned ability.
		target = targetPos;
		thisCaster = IngameMatch.GetPlayer(casterPlayerNumber).wizard;
		spawned = true;
		whaleSpawned = false;
		timerLife = 0f;
    }

    [PunRPC]
	public override void InitWithPower(int casterPlayerNumber, Vector3 direction, float power, Vector3 thisPos, Quaternion thisRot)
	{
		gameObject.transform.position = thisPos;
		gameObject.transform.rotation = thisRot;

		gameObject.SetActive(true);

		throw new NotImplementedException("SpawnEffect does not use power charging");
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{

	}

	public override event EventHandler InitEvent;
	public override event EventHandler OnHitEvent;

	public override void InitWithTargetAsEnemy(int enemyLayer, Vector3 targetPos, Vector3 thisPos, Quaternion thisRot)
	{
		throw new NotImplementedException();
	}
}
