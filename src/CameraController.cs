using UnityEngine;

/// <summary>
/// The match camera. Lock holds it at a point, for the shop; Unlock puts it back where it was.
/// </summary>
public class CameraController : MonoBehaviour
{
    private Vector3 unlockedPosition;
    private bool locked;

    public void Lock(Vector3 position)
    {
        if (!locked)
        {
            unlockedPosition = transform.position;
            locked = true;
        }
        transform.position = position;
    }

    public void Unlock()
    {
        if (locked)
        {
            transform.position = unlockedPosition;
            locked = false;
        }
    }
}
