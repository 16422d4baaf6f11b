/*
 * Zone object with two ways to be destroyed. One is lifeTime running out, which is counted only
 * after TrapSetup marks it alive. The other is TimeActive running out, which is counted once Go
 * has run. A trap shows its child projector and calls Go when an object tagged Unit enters.
 * TrapSetup hides that projector and, after timeActive seconds, turns off every child renderer.
 * lifeTime is restored to its inspector value on each enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TriggerZone : MonoBehaviour
{
	[SerializeField,   Header("Buff Name")] private string buffName;

	[SerializeField, Header("StartLifeTime")] private bool go = false;
	[SerializeField, Header("Is trap")] private bool isTrap = false;

	/// <summary>
	/// Holds the inspector lifetime captured in Awake, so OnEnable can restore the value that
	/// Update counts down.
	/// </summary>
	private float startLifeTime;

	private bool alive = false;

	public GameObject target;

	private ProjectileHitEffect proHit;

	[SerializeField]
	private GameObject projectorHolder;

	[SerializeField, Header("How long the object sticks around after activation and spawning , should be the same as the buff timer")]
	private float timeActive = 1.5f;

public float TimeActive { get => timeActive; set => timeActive = value; }

    public string BuffName { get => buffName; set => buffName = value; }

	[SerializeField,  Tooltip("Is the ability going to hurt allies of the user?")]
	 public bool friendlyfire = true;

	[SerializeField, Tooltip("Lifetime of the prefab, how long fx. a trap is in the scene before naturally dissapearing")]
	private float lifeTime = 30f;

	private void Awake()
	{
		startLifeTime = lifeTime;
	}

	void Start()
	{
		proHit = GetComponent<ProjectileHitEffect>();
	}

	private void OnEnable()
	{
		lifeTime = startLifeTime;
	}

	void Update()
	{
		if (alive)
		{
			lifeTime -= Time.deltaTime;
		}

		if (lifeTime <= 0)
		{
			// Destroy takes effect at the end of the frame, so ClearWizards below still runs on
			// this object.
			Destroy(gameObject);
			if (proHit != null)
			{
				proHit.ClearWizards();
			}
		}

		if (go)
		{
			TimeActive -= Time.deltaTime;
			// With the default 1.5, the object is destroyed 1.5 seconds after Go.
			if (TimeActive <= 0)
			{
				Destroy(gameObject);
				if (proHit != null)
				{
					proHit.ClearWizards();
				}
			}

		}
	}

	//Takes the data from the ability and setup the trigger zone properly
	public void SetTriggerZoneValues(float lifeTime, float radius, string buffName)
	{
		// Only the lifetime and buff name are stored; radius is not read.
		TimeActive = lifeTime;
		BuffName = buffName;
	}

	public void Go()
	{
		// friendlyfire is either true or false, and every branch for those values sets go, so
		// calling Go always starts the active countdown.
		if(friendlyfire == true)
		{
			go = true;
		}
		else if(friendlyfire == false && target == null)
		{
			go = true;
		}
		else if(friendlyfire == false)
		{
			go = true;
		}
		else
		{
			Debug.Log("nothing happens");
		}
	
	}

	private void OnTriggerEnter(Collider other)
	{

		// Compares the tag as a string. A second Unit entering calls Go again, which only sets go
		// once more.
		if(isTrap == true && other.tag == "Unit")
		{
			projectorHolder.SetActive(true);
			Go();
		}
		
	}

	public void TrapSetup(bool friendlyfire)
	{
		this.friendlyfire = friendlyfire;
		alive = true;

		StartCoroutine(DelayedDissapearance(timeActive));

		// Requires a Projector on this object or one of its children; its GameObject becomes the
		// projector shown on trigger.
		projectorHolder = GetComponentInChildren<Projector>().gameObject;
		projectorHolder.SetActive(false);
	}

	//Dissables the renderers for the decal after a specified delay.
	public IEnumerator DelayedDissapearance(float delay)
	{
		// WaitForSeconds uses scaled game time.
		yield return new WaitForSeconds(delay);

		Renderer[] toHide = gameObject.GetComponentsInChildren<Renderer>();

		foreach (Renderer renderer in toHide)
		{
			renderer.enabled = false;
		}
	}
}
