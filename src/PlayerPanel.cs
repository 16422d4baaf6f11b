/*
 * Holds one player's UI references (ability slots, marker anchor, coin and ready texts) and
 * updates the coin text when Photon invokes the RPC.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPanel : MonoBehaviour {

	[SerializeField]
	private AbilitySlot[] abilitySlots;
	public AbilitySlot[] AbilitySlots {
		get { return abilitySlots; }
		set { abilitySlots = value; }
	}

	[SerializeField]
	private Transform markerPos;
	public Transform MarkerPos {
		get { return markerPos; }
		set { markerPos = value; }
	}

    [SerializeField]
    public Text coinField;
    [SerializeField]
    private Text readyField;
    [SerializeField]
    private Text notReadyField;

    public int playerNumber;

    /// <summary>
    /// Runs on each receiving client and shows the count as plain digits, so 12 becomes "12".
    /// </summary>
    [PunRPC] public void UpdateCoinField(int coins) {
        coinField.text = coins.ToString();
    }

    [PunRPC] public void UpdateReadyText(bool ready) {
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
