/*
 * Gives the card a random spin on start: each torque axis is drawn from -maxAngularVelocity to
 * maxAngularVelocity and applied as a direct change of angular velocity, ignoring mass. With the
 * default of 0 no spin results.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CardSpin : MonoBehaviour
{
    [SerializeField]
    float maxAngularVelocity = 0;

    void Start()
    {
        GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-maxAngularVelocity, maxAngularVelocity),
                                                         Random.Range(-maxAngularVelocity, maxAngularVelocity),
                                                         Random.Range(-maxAngularVelocity, maxAngularVelocity)),
                                                         ForceMode.VelocityChange);
    }


    void Update()
    {

    }
}
