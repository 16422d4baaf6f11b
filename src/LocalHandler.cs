/*
 * Stores the networked player object owned by this client in a static property for other code to
 * reach, and keeps every instance across scene loads.
 */
using UnityEngine;

public class LocalHandler : Photon.PunBehaviour, IPunObservable
{

    [SerializeField]
    [Tooltip("The local player instance. Use thiss to know if the okayer is represented in the scene")]
    static GameObject localIntance;
    public static GameObject LocalIntance
    {
        get { return localIntance; }
        set { localIntance = value; }
    }

    void Awake()
    {
        // Only the copy this client owns is stored, so remote players' copies never replace it.
        if (photonView.isMine)
        {
            LocalIntance = gameObject;
        }

        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

    }

}
