/*
 * Keeps a marker under its parent Wizard at a fixed height, taken from its starting y. When the
 * wizard leaves the camera view, the marker moves to the terrain point seen at the matching edge
 * of the screen.
 */
using UnityEngine;

public class PlayerCircle : MonoBehaviour
{
    [SerializeField]
    private float _startYPos;

    [SerializeField]
    Wizard _thisWizard;


    // Unity Event Functions
    void Awake()
    {
        _startYPos = transform.position.y;
        _thisWizard = GetComponentInParent<Wizard>();
    }

    // Update is called once per frame
    void Update()
    {
        StayOnGroundAndScreen();
    }

    void StayOnGroundAndScreen()
    {
        if (_thisWizard != null)
        {
            Vector3 posViewport = Camera.main.WorldToViewportPoint(_thisWizard.transform.position);
            if (posViewport.x >= 0 && posViewport.x <= 1 && posViewport.y >= 0 && posViewport.y <= 1)
            {
                transform.position = new Vector3(transform.position.x, _startYPos, transform.position.z);
            }
            else
            {
                // Centres the viewport point so the screen edges are at ±1, then divides by twice
                // the larger axis and shifts back, which clamps it to the border along the line
                // from the centre. Example: (1.5, 0.5) becomes (2, 0), max 2, then (0.5, 0) plus
                // 0.5 gives (1, 0.5) on the right edge.
                Vector2 posNormalized = new Vector2(posViewport.x - 0.5f, posViewport.y - 0.5f) * 2;
                float max = Mathf.Max(Mathf.Abs(posNormalized.x), Mathf.Abs(posNormalized.y));
                posNormalized = posNormalized / (max * 2) + new Vector2(0.5f, 0.5f);
                Vector3 posOnScreen = posNormalized;
                RaycastHit hit;
                // If the ray misses the Terrain layer, the marker keeps its position this frame.
                if (Physics.Raycast(Camera.main.ViewportPointToRay(posOnScreen), out hit, Mathf.Infinity, LayerMask.GetMask("Terrain")))
                {
                    Vector3 groundPos = hit.point;
                    groundPos.y = _startYPos;
                    transform.position = groundPos;
                }
            }
        }
        else
        {
            // Without a cached wizard the parent is searched every frame, and the marker holds its
            // start height until one appears.
            if (GetComponentInParent<Wizard>() == null)
            {
                transform.position = new Vector3(transform.position.x, _startYPos, transform.position.z);
            }
            else
            {
                _thisWizard = GetComponentInParent<Wizard>();
            }
        }
    }

    // Public Functions
    public void SetPlayCircle(Vector3 newPos)
    {
        transform.position = newPos;
    }

}
