/*
 * Freezes a card's Rigidbody on all axes once its speed has stayed under thresholdVelocity for
 * timeToFreeze seconds in a row; any faster frame restarts the countdown. A frozen body is skipped
 * until other code, such as CardContainer.UnfreezeCards, clears its constraints.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CardFreeze : MonoBehaviour
{
    private float timer;
    private Rigidbody rb;

    [SerializeField]
    private float thresholdVelocity = 0.01f;
    [SerializeField]
    private float timeToFreeze = 3;

    void Start()
    {
        timer = timeToFreeze;
        rb = GetComponent<Rigidbody>();
    }
    void Update()
    {
        if (rb.constraints == RigidbodyConstraints.FreezeAll)
        {
            return;
        }
        if (rb.velocity.magnitude < thresholdVelocity)
        {

            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                rb.constraints = RigidbodyConstraints.FreezeAll;
                // Refilled so that, after an unfreeze, the card needs a full timeToFreeze of
                // stillness again.
                timer = timeToFreeze;
            }
        }
        else
        {
            timer = timeToFreeze;
        }
    }
}
