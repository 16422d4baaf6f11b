/*
 * Each physics step, while the Wizard on this object reports keyboard use, it turns the object
 * toward the point where the mouse ray meets a horizontal plane.
 */
using UnityEngine;

public class LookAtMouse : MonoBehaviour {

    public float speed;

    void FixedUpdate()
    {
        if (GetComponent<Wizard>().UsingKeyboard)
        {
            // The plane passes through the object's own position, so the target point is at its
            // height and the turn stays level.
            Plane playerPlane = new Plane(Vector3.up, transform.position);
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            float hitdist = 0.0f;

            if (playerPlane.Raycast(ray, out hitdist))
            {
                Vector3 targetPoint = ray.GetPoint(hitdist);
                Quaternion targetRotation = Quaternion.LookRotation(targetPoint - transform.position);
                if (PhotonNetwork.offlineMode)
                {
                    // Slerp covers speed*deltaTime of the remaining angle each step; speed 10 at
                    // 0.02 s closes 20% of it.
                    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, speed * Time.deltaTime);
                }
                else
                {
                    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, speed * Time.deltaTime);
                }
            }
        }
    }
}
