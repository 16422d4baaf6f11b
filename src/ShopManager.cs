/*
 * Runs the buying phase and the pick phase that follows it for all players, kept in step through
 * Photon RPCs. SetUpShop opens the shop, fills it with up to eight cards and gives each local
 * player ownership of its ShopUser objects. On the master client it also starts dealing, or in
 * Roulette and Chaos adds random spells and skips buying. Update counts the shared timer down.
 * When it expires or all users are ready, ExitShop ends buying and ClearShop deals again. A second
 * expiry ends picking through DoneShopping on the match. ResetShop tears everything down.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class ShopManager : Manager<ShopManager> 
{
	[SerializeField]
	private CardContainer shop;
	[SerializeField]
	private PhysicsPush shopBox;
	[SerializeField]
	private Text timeField;
	[SerializeField]
	public Card cardPrefab;
	KeyboardInputhandler keyboardInput;
	[SerializeField]
	private Animator shopAnim;
	public Animator ShopAnim { get { return shopAnim; } set { shopAnim = value; } }

	public bool shopMode;
	[SerializeField]
	private List<ShopUser> users = new List<ShopUser>();
	public List<ShopUser> Users { get { return users; } set { users = value; } }
	/// <summary>
	/// Seconds allowed for buying and for picking, copied into timer by SetUpShop and ExitShop.
	/// </summary>
	[SerializeField]
	private float TIME_TO_SHOP = 30;
	[SerializeField]
	private float TIME_TO_PICK = 20;
	/// <summary>
	/// Counts down every frame, even outside either phase; only SetUpShop and ExitShop refill it.
	/// </summary>
	private float timer;
	bool firstIndividualShop = true;

	public GameObject shopCameraPosition, normalCameraPosition;
	[SerializeField]
	private IngameMatch match;

	[SerializeField]
	private bool addedCards;

	[SerializeField]
	public Sprite XboxXButton;
	public Sprite XboxYButton;
	public Sprite XboxAButton;
	public Sprite XboxBButton;
    
	public Sprite KeyboardWButton;
	public Sprite KeyboardSButton;
	public Sprite KeyboardDButton;
	public Sprite KeyboardAButton;

    public Sprite SwitchRightButton;
    public Sprite SwitchLeftButton;
    public Sprite SwitchDownButton;
    public Sprite SwitchUpButton;

    public GameObject smokeBehindCards;

	void Update () {
		timer -= Time.deltaTime;

        // Ceil shows whole seconds rounded up, so 4.2 displays as 5, in red because it is below 5.
        timeField.text = Mathf.Ceil(timer).ToString();
        timeField.color = timer < 5 ? Color.red : Color.white;
		// All returns true on an empty users list, so with no users the phase ends at once.
		if(users.All(a => a.IsReady) || timer <= 0) {
			if(shopMode){
                if (PhotonNetwork.isMasterClient)
                {
                    // Only the master sends ExitShop, so the phase change comes from one source;
                    // each client still clears its own ready flags.
                    this.GetComponent<PhotonView>().RPC("ExitShop", PhotonTargets.All);
                }
                // holdReady stays set until Ready is released, so a hold that readied a player for
                // the shop does not ready it for the pick phase too.
                foreach (var player in users)
                {
                    player.IsReady = false;
                    player.holdingReady = false;
                }

            }
			else{

                foreach (var player in users) {
					player.IsReady = false;
					player.playerEmitters.gameObject.SetActive(false);
                    player.holdReady = false;
                    player.holdingReady = false;
                }
				smokeBehindCards.SetActive(false);
				if(PhotonNetwork.isMasterClient){
					match.GetComponent<PhotonView>().RPC("DoneShopping", PhotonTargets.All);
				}
			}
        }
	}

    public void GiveAblitiesToPlayers()
    {
        foreach (ShopUser user in users)
        {
            if (user.isActiveAndEnabled)
            {
                user.EndShopping();
            }
        }
    }

	public void IndividualShop(){

		if(firstIndividualShop){
			firstIndividualShop = false;
			StartCoroutine(DelayBeforeGivingCards(0));
		}else{
			StartCoroutine(DelayBeforeGivingCards(0));
		}
	}

	IEnumerator DelayBeforeGivingCards(float delay){
		yield return new WaitForSeconds(delay);
		foreach (var user in users)
		{
			// Sends the zero-based playerIndex; the receiver adds one because GetUser takes a
			// one-based number. Example: index 2 becomes GetUser(3), which matches playerIndex 2.
			this.GetComponent<PhotonView>().RPC("GiveSomeCardsRPC", PhotonTargets.All, user.playerIndex);
		}
	}

    [PunRPC]
	public void GiveSomeCardsRPC(int indexOfShopUser){

		// Looks the user up by playerIndex, as the list holds only the players in the match.
		ShopUser user = GetUser(indexOfShopUser + 1);
		StartCoroutine(GiveSomeCards(user));
		
	}

	[PunRPC]
	public void ExitShop(){
		// WizardRumble, DefendTheEye and DevMode set timer to 0, so with shopMode now false the
		// next Update ends picking at once. Other modes get TIME_TO_PICK seconds.
		switch(IngameMatch.GameMode){
		case GameMode.WizardRumble:
			StartCoroutine(ClearShop());
			shopMode = false;
			timer = 0;
			break;

        case GameMode.DefendTheEye:
            StartCoroutine(ClearShop());
            shopMode = false;
            timer = 0;
            break;

        case GameMode.DevMode:
			StartCoroutine(ClearShop());
			shopMode = false;
			timer = 0;

			break;

		default:
            if (TutorialManager.Instance.IsTutorialMode)
                TutorialManager.Instance.InvokeTutorial();
            StartCoroutine(ClearShop());
            shopMode = false;
			timer = TIME_TO_PICK;
            foreach (var user in users)
            {
                // Hides the coin display by deactivating the coin field's grandparent; SetUpShop
                // shows it the same way.
                user.GetComponentInChildren<PlayerPanel>().coinField.gameObject.transform.parent.parent.gameObject.SetActive(false);
                user.holdingReady = false;
            }
			break;
        }

        foreach (var user in users)
        {
            // Only the client owning a ShopUser picks its icons, then broadcasts the choice.
            // Switch icons are chosen when a connecter for this one-based player number has
            // RewiredID 0.
            if (user.GetComponent<PhotonView>().isMine)
            {
                bool setSwitchIcon = false;
                foreach (var connecter in InputHandler.Instance.RewiredPlayerConnecters)
                {
                    if (connecter.PlayerNumber == user.playerIndex + 1 && connecter.RewiredID == 0)
                    {
                        setSwitchIcon = true;
                        break;
                    }
                }
                user.GetComponent<PhotonView>().RPC("ChangeCrystalIcons", PhotonTargets.All, setSwitchIcon);
            }
        }
    }

	public void SetUpShop()
    {
        firstIndividualShop = true;

        smokeBehindCards.SetActive(true);
        // The animations run only when entering from outside shop mode. fromHat is consumed, so
        // the hat-to-shop camera transition plays once.
        if (!shopMode) {
			shopAnim.SetTrigger("Up");
			if(SelectionManager.Instance.fromHat){
				SelectionManager.Instance.fromHat = false;
				Camera.main.GetComponent<Animator>().SetTrigger("TriggerHatToShop");
			}else{
				Camera.main.GetComponent<Animator>().SetTrigger("TriggerGameToShop");
			}

        }
		shopMode = true;
		
		timer = TIME_TO_SHOP;

		foreach (PlayerPun item in match.players){
            // playerNumber is one-based. GetUser may add every child ShopUser to users here; the
            // filter further down prunes them.
            if (item.playerNumber > 0)
            {
                ShopUser shopUser = GetUser(item.playerNumber);

                if (shopUser != null)
                {
                    shopUser.gameObject.SetActive(true);
                    if (item.GetComponent<PhotonView>().isMine)
                    {
                        // joystickNumber is one-based, hence the -1. Ownership of the ShopUser,
                        // deck, hand and marker moves to the player's owner, which then passes the
                        // isMine checks in GiveSomeCards and ExitShop.
                        InputHandler.Instance.currentlySelected[item.joystickNumber - 1] = shopUser.gameObject;
                        shopUser.GetComponent<PhotonView>().TransferOwnership(item.GetComponent<PhotonView>().owner);
                        shopUser.deck.GetComponent<PhotonView>().TransferOwnership(item.GetComponent<PhotonView>().owner);
                        shopUser.hand.GetComponent<PhotonView>().TransferOwnership(item.GetComponent<PhotonView>().owner);
                        shopUser.selectionMarker.GetComponent<PhotonView>().TransferOwnership(item.GetComponent<PhotonView>().owner);
                    }
                }
                else
                {
                    Debug.LogError("Shopuser is null, this should never happen");
                }
            }
		}

        foreach (PlayerPun item in IngameMatch.Active.players) {
			item.wizard.GetComponent<AudioSource>().Stop();
		}

		// addedCards is cleared first, so the shop is emptied and refilled on every call.
		addedCards = false;
		if(!addedCards){
			addedCards = true;
			shop.CardsInContainer.Clear();
			StartCoroutine(AddSomeShopCards());
		}

		// Keeps only users whose playerIndex equals some player's playerNumber - 1, in their
		// previous order, and links each to that wizard. Example: players 1 and 3 keep users 0 and
		// 2.
		List<ShopUser> tempList = new List<ShopUser>();
        tempList.AddRange(users);
        users.Clear();
        foreach (var user in tempList) {
            user.holdingReady = false;
            foreach (var player in IngameMatch.Active.players) {
				if ((player.playerNumber - 1) == user.playerIndex) {
					users.Add(user);
					user.Player1 = player.wizard;
				}
			}
		}

        foreach (ShopUser user in users) {
			user.StartShopping();
			user.activePart = ShopPart3D.Shop;
			user.SetCursor();
		}

        foreach (var user in Users)
        {
            user.GetComponentInChildren<PlayerPanel>().coinField.gameObject.transform.parent.parent.gameObject.SetActive(true);
            user.playerEmitters.gameObject.SetActive(true);
            CrystalHandler.Instance.crystalHelpers[user.playerIndex].Buying();
        }

        MenuHandlerPlaceholder.Instance.pressObject.GetComponent<TMPro.TextMeshProUGUI>().gameObject.SetActive(true);
        MenuHandlerPlaceholder.Instance.pressObject.GetComponent<TMPro.TextMeshProUGUI>().text = "HOLD A OR ENTER TO READY UP";

        if (PhotonNetwork.isMasterClient){
			switch (IngameMatch.GameMode) {
				case GameMode.WizardRumble:
					ShopManager.Instance.IndividualShop();
					break;
				case GameMode.Roulette:
					StartCoroutine(AddRandomSpellsToDeckAfterDelay(2));
					break;
				case GameMode.Chaos:
					StartCoroutine(AddRandomSpellsToDeckAfterDelay(2));
					break;
				default:
					ShopManager.Instance.IndividualShop();
                    break;
			}

		}

	}

	/// <summary>
	/// Gives each user four random spells, each sent as its index in AllAvailableItems, then ends
	/// buying for all clients.
	/// </summary>
	IEnumerator AddRandomSpellsToDeckAfterDelay(float delay) {
		yield return new WaitForSeconds(delay);
		foreach (var user in users) {
            for(int i =0; i < 4; i++){
                var spell = IngameMatch.Active.GetRandomSpell();
                user.Player.GetComponent<PhotonView>().RPC("AddToDeck", PhotonTargets.All, IngameMatch.AllAvailableItems.IndexOf(spell));
            }

		}
		this.GetComponent<PhotonView>().RPC("ExitShop", PhotonTargets.All);
		foreach (var user in users){
			user.IsReady = false;
		}
	}

	/// <summary>
	/// Matches playerIndex == playerNumber - 1. On a miss it adds every child ShopUser, inactive
	/// ones included, and searches again; null means no match.
	/// </summary>
	ShopUser GetUser(int playerNumber){
		for (int i = 0; i < users.Count; i++) {
			if(users[i].playerIndex == (playerNumber - 1))
				return users[i];
		}

		foreach (ShopUser user in GetComponentsInChildren<ShopUser>(true)) {
			if(!users.Contains(user))
				users.Add(user);
		}

		for (int i = 0; i < users.Count; i++) {
			if(users[i].playerIndex == (playerNumber - 1))
				return users[i];
		}

		return null;
	}

	public IEnumerator GiveSomeCards(ShopUser su)
    {
        // Only the owner deals: one draw per hand mesh, 0.5 s apart, each sending the active mesh
        // count, recounted each time. Example: with 5 meshes and 2 active, five draws are sent,
        // the first with 2.
        if (su.GetComponent<PhotonView>().isMine)
        {
            for (int i = 0; i < su.hand.CardMeshs.Count; i++)
            {
                int currentCardAmount = 0;
                foreach (var mesh in su.hand.CardMeshs)
                {
                    if (mesh.gameObject.GetActive())
                    {
                        currentCardAmount++;
                    }
                }

                su.GetComponent<PhotonView>().RPC("DrawFromDeck", PhotonTargets.All, currentCardAmount);
                yield return new WaitForSeconds(0.5f);
            }
        }
	}

	IEnumerator AddSomeShopCards()
    {
		if (PhotonNetwork.isMasterClient) {
			// Fills slots 0 to 7, or fewer: with 5 items only slots 0 to 4, one per frame.
			for (int i = 0; i < 8 && i < IngameMatch.AvailableItems.Count; i++){
				shop.GetComponent<PhotonView>().RPC("Add", PhotonTargets.All, i, IngameMatch.AllAvailableItems.IndexOf(IngameMatch.AvailableItems[i]));
				yield return null;
			}
		}
	}

	/// <summary>
	/// Closes the shop over about a second, then moves every cursor to the hand before dealing
	/// again.
	/// </summary>
	IEnumerator ClearShop(){
		yield return new WaitForSeconds(0.5f);
		shopAnim.SetTrigger("Close");
		
		yield return new WaitForSeconds(0.5f);
		
		foreach (ShopUser user in users) {
            CrystalHandler.Instance.crystalHelpers[user.playerIndex].Buying();
            user.SetActivePart(ShopPart3D.Hand);
		}
        // Closing the shop draws cards again for the following phase; the master deals them, as in
        // SetUpShop.
        if (PhotonNetwork.isMasterClient)
            IndividualShop();
    }

	public void ResetShop()
    {
        shopMode = false;
		Debug.Log("Ressetting shop");
		smokeBehindCards.SetActive(false);
		ShopAnim.SetTrigger("Down");
		foreach (var user in users){
			user.IsReady = false;
			user.playerEmitters.gameObject.SetActive(false);
			user.deck.ClearCards();
			user.hand.ClearCards();
			user.GetComponentInChildren<PlayerPanel>().coinField.gameObject.transform.parent.parent.gameObject.SetActive(false);
			int	i = user.hand.CardMeshs.Count;
			while(i-- > 0) {
				// The button image gets alpha 0 before its mesh is hidden.
				user.hand.CardMeshs[i].GetComponentInParent<Card>().buttonImage.color = new Color(255, 255, 255, 0);
				user.hand.CardMeshs[i].gameObject.SetActive(false);
			}
		}
		foreach (var user in PunBehaviourManager<IngameMatch>.Instance.players)
		{
			user.wizard.ResetWizard();
		}
		// Deactivating this object stops Update and any coroutines running here.
		gameObject.SetActive(false);
	}

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
