// Stand-in for PUN classic's PhotonView: the view id, its owner, and RPCs by method name.
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    [SerializeField]
    private int viewIdField;
    public int ownerId;

    public int viewID
    {
        get { return viewIdField; }
        set { viewIdField = value; }
    }

    public bool isMine
    {
        // Every view is mine on the master client; PUN excludes views of owners still present.
        get { return ownerId == PhotonNetwork.player.ID || (!isOwnerActive && PhotonNetwork.isMasterClient); }
    }

    private bool isOwnerActive
    {
        get { return ownerId != 0 && ownerId == PhotonNetwork.player.ID; }
    }

    public PhotonPlayer owner
    {
        get { return isOwnerActive ? PhotonNetwork.player : null; }
    }

    public void TransferOwnership(PhotonPlayer newOwner)
    {
        TransferOwnership(newOwner.ID);
    }

    public void TransferOwnership(int newOwnerId)
    {
        ownerId = newOwnerId;
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.Rpc(this, methodName, target, parameters);
    }
}
