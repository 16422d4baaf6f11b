using UnityEngine;

public class Rotator : MonoBehaviour
{
	public Vector3 rotationPerSecond;
    // Use this for initialization
    void Start()
    {

	}

	/// <summary>
	/// Scaling by the step time keeps the speed per second; (0, 90, 0) turns a quarter turn each
	/// second.
	/// </summary>
	void FixedUpdate () {
		//fixedDeltaTime is affected by slomo, which is something we want
		transform.Rotate(rotationPerSecond * Time.fixedDeltaTime);        
	}
}
