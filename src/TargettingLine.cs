/*
 * Keeps a two-point line running from this object to a level target. The texture scrolls and the
 * end color follows ChargePct.
 */
using UnityEngine;

/// <summary>
/// Lets you control the Line Renderer used to show players their attack targetting.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class TargettingLine : MonoBehaviour
{
	private float anim;
	private float chargePct;

	public Vector3 Target
	{
		get
		{
			return lr.GetPosition(1);
		}
		set
		{
			// Replaces the target's y with this object's height, so the line stays horizontal.
			lr.SetPosition(1, new Vector3(value.x, transform.position.y, value.z));
		}
	}
	public LineRenderer lr;

	public bool On
	{
		get
		{
			return lr.enabled;
		}

		set
		{
			lr.enabled = value;
		}
	}

	[SerializeField]
	public Color minChargeColor = Color.yellow;
	[SerializeField]
	public Color maxChargeColor = Color.red;

	private float animSpd = 1f;

	public float AnimSpd
	{
		get
		{
			return animSpd;
		}
		set
		{
			animSpd = value;
		}
	}

	public float ChargePct { get => chargePct; set => chargePct = value; }

	void Awake()
	{
		// Awake starts both points at this object and hides the line until On is set.
		lr = GetComponent<LineRenderer>();
		lr.positionCount = 2;
		lr.SetPosition(0, transform.position);
		Target = transform.position;
		On = false;
	}

	void Update()
	{
		// Wraps into 0 to 1. With AnimSpd 1 the offset advances 0.5 per second, a full cycle every
		// two seconds.
		anim += AnimSpd * Time.deltaTime * 0.5f;
		if (anim > 1.0f)
		{
			anim -= 1.0f;
		}
		// Re-anchored each frame so the line follows this object as it moves.
		lr.SetPosition(0, transform.position);
		lr.material.mainTextureOffset = new Vector2(-anim, 0);

		// ChargePct 0 gives minChargeColor and 1 gives maxChargeColor. Color.Lerp clamps values
		// outside that range.
		lr.endColor = Color.Lerp(minChargeColor, maxChargeColor, ChargePct);
	}
}
