/*
 * Runs one player's side of a networked card shop: it finds the player's wizard, moves a selection
 * marker over shop and hand cards by mouse, stick or keys, and turns presses into buying, binding
 * spells to slots and getting ready. Each frame Update sizes the grid of the active container,
 * moves the marker to the mouse for the mouse player, and raycasts from the marker to set
 * selectedCard; the input methods then act on that card. StartShopping must run before
 * SetActivePart, because it allocates the per-part cursor memory, and it fills the deck view by a
 * delayed coroutine. Changes reach other clients through Photon RPCs on this object, the card
 * containers, the panel and the wizard, while cursor and ready flags are streamed by
 * OnPhotonSerializeView. EndShopping gives hand cards back to the deck and fills empty ability
 * slots according to the game mode.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The three DoAction overloads take button, single-axis and two-axis input; OnPhotonSerializeView
/// is the IPunObservable hook through which Photon streams this object's state.
/// </summary>
public class ShopUser : MonoBehaviour, IInputSelection, IPunObservable
{
    /// <summary>
    /// Only passed on to SetIngameMenu when the in-game menu action is released.
    /// </summary>
    [SerializeField] private int joyNum = 1;


    /// <summary>
    /// Zero-based: Start and StartShopping look the player up as playerIndex + 1, FixedUpdate
    /// matches controllers against playerIndex + 1, and crystalHelpers is indexed by playerIndex
    /// itself.
    /// </summary>
    [SerializeField] public int playerIndex;
    [SerializeField] public Marker selectionMarker;
    [SerializeField] private Card cardPrefab;
    /// <summary>
    /// Update divides the shop's card count by this to get the number of grid rows.
    /// </summary>
    [SerializeField] private int shopColumns = 1;

    [Header("Selectable elements")]
    [SerializeField] private PlayerPanel panel;
    [SerializeField] public CardContainer deck;
    [SerializeField] public CardContainer hand;
    [SerializeField] private CardContainer shop;

    [SerializeField] private GameObject handHolder;

    [SerializeField] public GameObject playerEmitters;

    /// <summary>
    /// Minimum seconds between two cursor steps from the stick in the single-axis DoAction;
    /// joystickTimer counts down from it.
    /// </summary>
    [SerializeField] private float joystickResetTime = 0.2f;

    /// <summary>
    /// Grid column and row of the cursor within the active part; the InputMove methods wrap them
    /// and OnPhotonSerializeView streams them.
    /// </summary>
    public int selectX, selectY;
    /// <summary>
    /// Saved cursor positions indexed by ShopPart3D value, one entry per enum member; SetActivePart
    /// swaps them in and out, and they are null until StartShopping allocates them.
    /// </summary>
    private int[] memX;
    private int[] memY;

    private CardContainer selectContainer;
    /// <summary>
    /// Recomputed every Update from the active container; SetCursor and the InputMove methods rely
    /// on them.
    /// </summary>
    public int selectColumns, selectRows;
    /// <summary>
    /// Set locally by Update's raycast and on other clients by InputSpellRPC; a raycast that hits
    /// nothing leaves the previous card, while a hit on an object without a Card in its parents
    /// sets it to null.
    /// </summary>
    public Card selectedCard;

    [SerializeField] private Wizard player;
    /// <summary>
    /// Read-only and read/write views of the same player field.
    /// </summary>
    public Wizard Player
    {
        get { return player; }
    }
    public Wizard Player1
    {
        get { return player; }
        set { player = value; }
    }

    /// <summary>
    /// Shop is active by default, so the cursor starts on the shop grid.
    /// </summary>
    public ShopPart3D activePart = ShopPart3D.Shop;

    /// <summary>
    /// Counts down in Update while non-negative; stick steps are allowed only once it reaches zero
    /// or below.
    /// </summary>
    [SerializeField] private float joystickTimer;

    /// <summary>
    /// Looks the player up by one-based number; if there is none, or it has no wizard, the whole
    /// object is disabled so that Update and input stop here, otherwise the panel is told its
    /// player number.
    /// </summary>
    private void Start()
    {
        Debug.Log(playerIndex);
        PlayerPun playerPun = IngameMatch.GetPlayer(playerIndex + 1);
        player = playerPun != null ? playerPun.wizard : null;
        if (player == null)
        {
            gameObject.SetActive(false);
            return;
        }
        panel.playerNumber = playerIndex;
    }
    private void Update()
    {
        // Decrementing only while non-negative lets the timer settle just below zero instead of
        // falling without bound.
        if (joystickTimer >= 0)
        {
            joystickTimer -= Time.deltaTime;
        }

        // Reset to 1 first so that any part the switch doesn't list gets a one-by-one grid.
        selectColumns = 1;
        selectRows = 1;
        switch(activePart)
        {
            case ShopPart3D.Shop:
                selectContainer = shop;
                selectColumns = shopColumns;
                // Rounded up so a partly filled last row still counts: 7 cards in 3 columns give 7
                // / 3 = 2.33, so 3 rows, and the last row holds one card.
                selectRows = Mathf.CeilToInt((float)shop.CardCount / (float)shopColumns);
                break;
            case ShopPart3D.Hand:
                selectContainer = hand;
                // The hand is a single row with one column per card, so an empty hand gives zero
                // columns.
                selectColumns = hand.CardCount;
                selectRows = 1;
                break;
        }
        if (selectionMarker != null)
        {
            RaycastHit hit;
            bool isPlayerMouse = false;
            // Finds the connecter for this wizard's player number; RewiredID 0 is treated as the
            // mouse player, the only one whose marker follows the mouse.
            foreach (RewiredPlayerConnecter connecter in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
            {
                if (connecter.PlayerNumber == player.PlayerNumber)
                {
                    if (connecter.RewiredID == 0)
                    {
                        isPlayerMouse = true;
                    }
                }

            }
            if (isPlayerMouse)
            {
                // Casts from the camera through the mouse onto colliders on the ShopCursor layer
                // and moves the marker to the hit point; if the ray misses, the marker stays where
                // it was.
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, LayerMask.GetMask("ShopCursor")))
                {
                    selectionMarker.transform.position = hit.point;
                }
            }
            // Turns the marker's world position into a screen point and casts from the camera
            // through it, so the card seen behind the marker from the camera's view is picked,
            // whether the marker was moved by mouse or by stick.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(selectionMarker.transform.position)), out hit, Mathf.Infinity, LayerMask.GetMask("Default", "Terrain", "Cards")))
            {
                selectedCard = hit.transform.GetComponentInParent<Card>();
            }
        }
        // Both run every frame: the ready ring moves towards full or empty, and the hover button
        // follows selectedCard.
        ReturnFillToZero();
        HoverUI();
    }

    /// <summary>
    /// Swaps cursor memory: the new part's saved position becomes live and the live one is saved
    /// under the old part. From Shop at (2, 1) to Hand with (0, 0) saved, the cursor becomes (0, 0)
    /// and Shop keeps (2, 1). Called for the part already active, it swaps live and saved positions
    /// for that part. Throws if StartShopping hasn't allocated the arrays.
    /// </summary>
    public void SetActivePart(ShopPart3D newPart)
    {
        int oldX = selectX;
        int oldY = selectY;

        selectX = memX[(int)newPart];
        selectY = memY[(int)newPart];

        memX[(int)activePart] = oldX;
        memY[(int)activePart] = oldY;

        activePart = newPart;
    }

    /// <summary>
    /// Runs only for the owner of this view. The wizard draws an item; if there is one, a card is
    /// added at the end of the hand and the front deck card removed on all clients, and for slot
    /// ids 0 to 3 the item and the new card are bound to that slot. Items cross the network as
    /// their index in IngameMatch.AllAvailableItems.
    /// </summary>
    [PunRPC]
    public void DrawFromDeck(int id)
    {
        if (GetComponent<PhotonView>().isMine)
        {
            Item newItem = player.DrawFromDeck();
            if (newItem != null)
            {
                // Taken before the Add RPC is sent, so it stays the position the new card was
                // added at, whatever CardCount becomes afterwards.
                int handCardCount = hand.CardCount;
                if (GetComponent<PhotonView>().isMine)
                {
                    hand.GetComponent<PhotonView>().RPC("Add", PhotonTargets.All, hand.CardCount, IngameMatch.AllAvailableItems.IndexOf(newItem));
                }
                // Position 0 is also where DropCardsFromDeck and purchases put deck cards.
                deck.GetComponent<PhotonView>().RPC("Remove", PhotonTargets.All, 0);

                if (id > -1 && id < 4 && GetComponent<PhotonView>().isMine)
                {
                    player.pw.RPC("BindAbility", PhotonTargets.All, IngameMatch.AllAvailableItems.IndexOf(newItem), id, false);
                    // The keyboard flag travels with BindCard, so every client picks the same
                    // glyph set for this player rather than its own local setting.
                    bool keyboardUsed = false;
                    foreach (RewiredPlayerConnecter connecter in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
                    {
                        if (connecter.PlayerNumber == player.PlayerNumber)
                        {
                            if (connecter.RewiredID == 0)
                            {
                                keyboardUsed = true;
                                break;
                            }
                        }
                    }
                    GetComponent<PhotonView>().RPC("BindCard", PhotonTargets.All, handCardCount, id, keyboardUsed);
                }
            }
        }
    }

    /// <summary>
    /// Invalid hand or slot indexes are ignored without effect. The card is stored in the wizard's
    /// slot list, bound in the hand, and shown with the button glyph for slots 0 to 3 from the
    /// keyboard or pad set; a valid slot above 3 keeps its sprite but is still made visible.
    /// </summary>
    [PunRPC]
    public void BindCard(int targetIndex, int id, bool usingKeyboard = false)
    {
        if (targetIndex < 0 || targetIndex >= hand.CardsInContainer.Count)
        {
            return;
        }
        if (id < 0 || id >= player.cardsCurrentlyBinded.Count)
        {
            return;
        }
        Card targetCard = hand.CardsInContainer[targetIndex];
        player.cardsCurrentlyBinded[id] = targetCard;
        hand.BindCard(targetCard);

        if (usingKeyboard)
        {
            switch (id)
            {
                case 0:
                    targetCard.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardSButton;
                    break;
                case 1:
                    targetCard.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardDButton;
                    break;
                case 2:
                    targetCard.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardAButton;
                    break;
                case 3:
                    targetCard.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardWButton;
                    break;
            }
        } else
        {
            switch (id)
            {
                case 0:
                    targetCard.buttonImage.sprite = Manager<ShopManager>.Instance.XboxAButton;
                    break;
                case 1:
                    targetCard.buttonImage.sprite = Manager<ShopManager>.Instance.XboxBButton;
                    break;
                case 2:
                    targetCard.buttonImage.sprite = Manager<ShopManager>.Instance.XboxXButton;
                    break;
                case 3:
                    targetCard.buttonImage.sprite = Manager<ShopManager>.Instance.XboxYButton;
                    break;
            }
        }

        // Full alpha makes the glyph visible; EndShopping sets it transparent again.
        targetCard.buttonImage.color = new Color32(255, 255, 255, 255);
    }

    /// <summary>
    /// Skipped when there is no crystal helper for this player index, or when the helper has no
    /// sprite changer; the true argument makes the search include inactive children.
    /// </summary>
    [PunRPC]
    public void ChangeCrystalIcons(bool usingKeyboard = false)
    {
        if (Manager<CrystalHandler>.Instance.crystalHelpers.Count > playerIndex)
        {
            if (Manager<CrystalHandler>.Instance.crystalHelpers[playerIndex].GetComponentInChildren<ButtonSpriteChangerPlatformBased>(true) != null)
            {
                Manager<CrystalHandler>.Instance.crystalHelpers[playerIndex].GetComponentInChildren<ButtonSpriteChangerPlatformBased>(true).ChangeSprites(usingKeyboard);
            }
        }
    }

    /// <summary>
    /// Retries the player lookup if it is still unset, and does nothing more when no wizard is
    /// found.
    /// </summary>
    public void StartShopping()
    {
        if (player == null)
        {
            if (IngameMatch.GetPlayer(playerIndex + 1))
            {
                player = IngameMatch.GetPlayer(playerIndex + 1).wizard;
            }
        }

        if (player != null)
        {
            // The coroutine waits 2 seconds of real time first, so abilities are stripped and the
            // cursor reset before any deck card arrives.
            StartCoroutine(DropCardsFromDeck(2f));
            player.StripAbilities();
            // Sized by the enum's member count so every ShopPart3D value can index the arrays; new
            // arrays start at zero.
            int enumLength = System.Enum.GetValues(typeof(ShopPart3D)).Length;
            memX = new int[enumLength];
            memY = new int[enumLength];


            // Buffered RPCs are stored by Photon and replayed to clients that join later, so they
            // too see the current coins and ready text.
            panel.GetComponent<PhotonView>().RPC("UpdateCoinField", PhotonTargets.AllBuffered, player.Dust);
            panel.GetComponent<PhotonView>().RPC("UpdateReadyText", PhotonTargets.AllBuffered, false);

            // Fresh arrays hold zero, so this puts the cursor at (0, 0) on the shop.
            SetActivePart(ShopPart3D.Shop);

        }
    }

    /// <summary>
    /// WaitForSecondsRealtime ignores Time.timeScale, so the delays run even while the game is
    /// paused or slowed. Each deck item is sent to all clients at position 0, one every 0.1
    /// seconds; a deck of 5 takes the 2-second delay plus 0.5 seconds.
    /// </summary>
    public IEnumerator DropCardsFromDeck(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);


        if (player != null)
        {
            if(player.Deck != null)
            {
                foreach (Item item in player.Deck)
                {
                    deck.GetComponent<PhotonView>().RPC("Add", PhotonTargets.All, 0, IngameMatch.AllAvailableItems.IndexOf(item));
                    yield return new WaitForSecondsRealtime(0.1f);
                }
            }
            else
            {
                Debug.LogError("Deck is null");
            }
        }
        else
        {
            Debug.LogError("player is null");
        }
    }
    /// <summary>
    /// Walks the hand backwards because Remove shrinks the list: with 3 cards it removes index 2,
    /// then 1, then 0, and no unvisited index moves. Only the owner of the wizard's view sends
    /// AddToDeck, while every client removes the cards locally.
    /// </summary>
    public void EndShopping()
    {
        for (int i = hand.CardsInContainer.Count - 1; i >= 0; i--)
        {
            if (hand[i] != null)
            {
                if (player.GetComponent<PhotonView>().isMine)
                {
                    player.GetComponent<PhotonView>().RPC("AddToDeck", PhotonTargets.All, IngameMatch.AllAvailableItems.IndexOf(hand[i].Item));
                }
                hand.Remove(hand[i]);
            }
        }

        // The post-decrement in the loop condition visits indexes Count - 1 down to 0; each mesh
        // is hidden and its button glyph made transparent.
        int totalCards = hand.CardMeshs.Count;
        while(totalCards-- > 0)

        {
            hand.CardMeshs[totalCards].GetComponentInParent<Card>().buttonImage.color = new Color(255, 255, 255, 0);
            hand.CardMeshs[totalCards].gameObject.SetActive(false);
        }
        Manager<ShopManager>.Instance.ShopAnim.SetTrigger("Down");

        // Empty ability slots get the same fixed item index bound on all clients; Normal2 counts
        // slots from the panel instead of the wizard, Roulette leaves it to the wizard, and
        // Dodgeball and Bumbercar leave the slots as they are.
        switch (IngameMatch.GameMode)
        {
            case GameMode.WizardRumble:
                for (int i = 0; i < player.AbilitySlotCount; i++)
                {
                    if (player.activeAbilities[i] == null)
                    {
                        player.GetComponent<PhotonView>().RPC("BindAbility", PhotonTargets.All, 100, i, true);
                    }
                }
                break;
            case GameMode.Normal2:
                for (int i = 0; i < panel.AbilitySlots.Length; i++)
                {
                    if (player.activeAbilities[i] == null)
                    {
                        player.GetComponent<PhotonView>().RPC("BindAbility", PhotonTargets.All, 100, i, true);
                    }
                }
                break;
            case GameMode.Roulette:
                Player.RouletteAbilities();
                break;
            case GameMode.Dodgeball:
                break;
            case GameMode.Bumbercar:
                break;
            default:
                for (int i = 0; i < player.AbilitySlotCount; i++)
                {
                    if (player.activeAbilities[i] == null)
                    {
                        player.GetComponent<PhotonView>().RPC("BindAbility", PhotonTargets.All, 100, i, true);
                    }
                }
                break;
        }

    }

    /// <summary>
    /// Puts the selection marker on the card at selectX, selectY of the active part, counted row
    /// after row, so that Update's raycast picks that card. Where there is no such card the marker
    /// stays.
    /// </summary>
    public void SetCursor()
    {
        // Row-major index: with 3 columns, column 1 of row 2 gives 2 * 3 + 1 = 7.
        int index = selectY * selectColumns + selectX;
        if (selectContainer != null && index < selectContainer.CardCount && selectContainer[index] != null)
        {
            selectionMarker.transform.position = selectContainer[index].transform.position;
        }
    }

    /// <summary>
    /// The hover button shows only while a card is selected and the shop is in shop mode.
    /// </summary>
    public void HoverUI()
    {
        if (selectedCard != null && Manager<ShopManager>.Instance.shopMode)
        {
            selectionMarker.hoverBtn.SetActive(true);
        } else
        {
            selectionMarker.hoverBtn.SetActive(false);
        }
    }


    /// <summary>
    /// Buys selectedCard while the shop part is active. Pressing it also drops a ready hold, so the
    /// ring starts to empty. The card must belong to the shop, the hand or a bound slot, have an
    /// item, and cost no more than the player's Dust: with 10 Dust a cost of 4 leaves 6.
    /// </summary>
    public void InputAccept()
    {

        if (selectedCard != null)
        {
            if (holdingReady)
            {
                holdingReady = false;
            }
            if (activePart == ShopPart3D.Shop)
            {
                if (selectedCard != null && (shop.CardsInContainer.Contains(selectedCard) || hand.CardsInContainer.Contains(selectedCard) || player.cardsCurrentlyBinded.Contains(selectedCard)))
                {
                    if (selectedCard.Item != null)
                    {
                        if (selectedCard.Item.Cost <= player.Dust)
                        {
                                // A deck holds at most 7 items, counting those already drawn
                                // into the hand's meshes. Buying at 7 only announces that the
                                // deck is full.
                                int drawnCards = 0;
                                foreach (SkinnedMeshRenderer mesh in hand.CardMeshs)
                                {
                                    if (mesh.gameObject.GetActive())
                                    {
                                        drawnCards++;
                                    }
                                }
                                // With 4 items left in the deck and 2 active hand meshes the total
                                // is 6, so one more purchase is allowed.
                                if (player.Deck.Count + drawnCards < 7)
                                {
                                    Item boughtItem = selectedCard.Item;
                                    // Only the owner of the wizard's view adds the item to the
                                    // wizard's deck; the Dust change and the deck card below
                                    // happen whichever client runs this.
                                    if (player.GetComponent<PhotonView>().isMine)
                                    {
                                        player.GetComponent<PhotonView>().RPC("AddToDeck", PhotonTargets.All, IngameMatch.AllAvailableItems.IndexOf(boughtItem));
                                        Manager<ShopManager>.Instance.IndividualShop();
                                    }
                                    player.Dust -= selectedCard.Item.Cost;
                                    // Buffered, so the coin field of a client that joins later
                                    // also shows the new amount.
                                    panel.GetComponent<PhotonView>().RPC("UpdateCoinField", PhotonTargets.AllBuffered, player.Dust);
                                    // Puts a card for the bought item at the front of the deck
                                    // view on all clients.
                                    deck.GetComponent<PhotonView>().RPC("Add", PhotonTargets.All, 0, IngameMatch.AllAvailableItems.IndexOf(boughtItem));

                                }
                                else
                                {
                                    Manager<Announcer>.Instance.Announce("Deck is full, cannot buy more spells");
                                }

                        }
                    }
                }

            }
        }
    }
    public void InputCancel()
    {

    }

    /// <summary>
    /// Binds selectedCard to ability slot buttonID (0 to 3 from the callers), and only while the
    /// hand part is active. A card bound to slot 1 and pressed with button 3 leaves slot 1 empty
    /// and takes slot 3; a different card that held slot 3 is shown in the hand again.
    /// </summary>
    public void InputSpell(int buttonID)
    {
        if (selectedCard != null)
        {
            if (shop.CardsInContainer.Contains(selectedCard) || hand.CardsInContainer.Contains(selectedCard) || player.cardsCurrentlyBinded.Contains(selectedCard))
            {
                // Any spell press cancels a ready hold, as Accept does.
                if (holdingReady)
                {
                    holdingReady = false;
                }
                if (activePart == ShopPart3D.Hand)
                {
                    // Other clients get the card's hand index, or else its current slot, before
                    // anything changes here, so the index matches their state, which hasn't
                    // changed yet either.
                    if (hand.CardsInContainer.Contains(selectedCard))
                    {
                        GetComponent<PhotonView>().RPC("InputSpellRPC", PhotonTargets.Others, buttonID, hand.CardsInContainer.IndexOf(selectedCard), true);
                    }
                    else if (player.cardsCurrentlyBinded.Contains(selectedCard))
                    {
                        GetComponent<PhotonView>().RPC("InputSpellRPC", PhotonTargets.Others, buttonID, player.cardsCurrentlyBinded.IndexOf(selectedCard), false);
                    }
                    // Freeing the old slot first means a card never stays listed in two slots; it
                    // also clears the item of that slot, so rebinding to the same slot finds no
                    // previous item.
                    if (player.cardsCurrentlyBinded.Contains(selectedCard))
                    {
                        int activeAbililtySlot = player.cardsCurrentlyBinded.IndexOf(selectedCard);
                        player.activeAbilities[activeAbililtySlot] = null;
                        player.cardsCurrentlyBinded[activeAbililtySlot] = null;
                    }
                    Item boundItem = selectedCard.Item;

                    Item prevItemThere = null;
                    Card prevCardThere = null;
                    // Remembers what held the target slot so that, once overwritten, its card can
                    // be shown in the hand again.
                    if (player.activeAbilities[buttonID] != null)
                    {
                        prevItemThere = player.activeAbilities[buttonID].item;
                        prevCardThere = player.cardsCurrentlyBinded[buttonID];
                    }


                    // Sent to all clients, which is why InputSpellRPC doesn't bind the ability
                    // itself.
                    player.pw.RPC("BindAbility", PhotonTargets.All, IngameMatch.AllAvailableItems.IndexOf(boundItem), buttonID, false);
                    player.cardsCurrentlyBinded[buttonID] = selectedCard;

                    if (IngameMatch.GameMode == GameMode.Normal2)
                    {
                        // In Normal2 the bound item also goes into the front of the deck view,
                        // again for all clients.
                        deck.GetComponent<PhotonView>().RPC("Add", PhotonTargets.All, 0, IngameMatch.AllAvailableItems.IndexOf(boundItem));
                    }
                    hand.BindCard(selectedCard);

                    // The glyph set follows the shared PlayerUsingKeyboard flag, which the button
                    // DoAction sets.
                    if (Manager<InputHandler>.Instance.PlayerUsingKeyboard)
                    {
                        switch (buttonID)
                        {
                            case 0:
                                selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardSButton;
                                break;
                            case 1:
                                selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardDButton;
                                break;
                            case 2:
                                selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardAButton;
                                break;
                            case 3:
                                selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardWButton;
                                break;
                        }
                    }
                    else
                    {
                        switch (buttonID)
                        {
                            case 0:
                                selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.XboxAButton;
                                break;
                            case 1:
                                selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.XboxBButton;
                                break;
                            case 2:
                                selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.XboxXButton;
                                break;
                            case 3:
                                selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.XboxYButton;
                                break;
                        }
                    }

                    selectedCard.buttonImage.color = new Color32(255, 255, 255, 255);

                    // Skipped when the slot was empty or when the card was already the one there.
                    if (prevItemThere != null && prevCardThere != selectedCard)
                    {
                        hand.ShowCard(prevCardThere);
                    }
                }
            }
        }
    }

    /// <summary>
    /// While in shop mode, every physics step repaints the glyphs of all bound cards to match this
    /// player's current controller, found as playerIndex + 1 and RewiredID 0 for the keyboard.
    /// Empty slots are skipped; IndexOf returns the first position of a card, and positions above 3
    /// keep their sprite.
    /// </summary>
    private void FixedUpdate()
    {
        if (Manager<ShopManager>.Instance.shopMode)
        {
            bool isPlayerKeyboard = false;
            foreach (RewiredPlayerConnecter connecter in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
            {
                if (connecter.PlayerNumber == playerIndex + 1)
                {
                    if (connecter.RewiredID == 0)
                    {
                        isPlayerKeyboard = true;
                        break;
                    }
                }
            }
            if (isPlayerKeyboard)
            {
                foreach (Card c in player.cardsCurrentlyBinded)
                {
                    if (c != null)
                    {
                        int index = player.cardsCurrentlyBinded.IndexOf(c);
                        switch (index)
                        {
                            case 0:
                                c.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardSButton;
                                break;
                            case 1:
                                c.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardDButton;
                                break;
                            case 2:
                                c.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardAButton;
                                break;
                            case 3:
                                c.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardWButton;
                                break;
                        }
                    }
                }
            }
            else
            {
                foreach (Card c in player.cardsCurrentlyBinded)
                {
                    if (c != null)
                    {
                        int index = player.cardsCurrentlyBinded.IndexOf(c);
                        switch (index)
                        {
                            case 0:
                                c.buttonImage.sprite = Manager<ShopManager>.Instance.XboxAButton;
                                break;
                            case 1:
                                c.buttonImage.sprite = Manager<ShopManager>.Instance.XboxBButton;
                                break;
                            case 2:
                                c.buttonImage.sprite = Manager<ShopManager>.Instance.XboxXButton;
                                break;
                            case 3:
                                c.buttonImage.sprite = Manager<ShopManager>.Instance.XboxYButton;
                                break;
                        }
                    }
                }
            }
        }


    }

    /// <summary>
    /// Mirrors InputSpell on the other clients. selectedCard is cleared first, so a rejected call
    /// leaves no card selected here. The ability itself and the Normal2 deck copy come from the
    /// sender's RPCs to all clients, so they aren't repeated here.
    /// </summary>
    [PunRPC]
    public void InputSpellRPC(int buttonID, int selectedCardIndex, bool isInHand)
    {
        selectedCard = null;
        if (buttonID < 0 || buttonID >= player.cardsCurrentlyBinded.Count)
        {
            return;
        }
        if (isInHand)
        {
            if (selectedCardIndex < 0 || selectedCardIndex >= hand.CardsInContainer.Count)
            {
                return;
            }
            selectedCard = hand.CardsInContainer[selectedCardIndex];
        }
        else
        {
            if (selectedCardIndex < 0 || selectedCardIndex >= player.cardsCurrentlyBinded.Count)
            {
                return;
            }
            selectedCard = player.cardsCurrentlyBinded[selectedCardIndex];
            // As in InputSpell, the card is first cleared from its old slot.
            player.activeAbilities[selectedCardIndex] = null;
            player.cardsCurrentlyBinded[selectedCardIndex] = null;
        }
       // A slot index that pointed at an empty slot gives a null card, and then nothing more
       // happens.
       if (selectedCard != null)
        {
            Item replacedItem = null;
            Card prevCardThere = null;
            if (player.activeAbilities[buttonID] != null)
            {
                replacedItem = player.activeAbilities[buttonID].item;
                prevCardThere = player.cardsCurrentlyBinded[buttonID];
            }
            player.cardsCurrentlyBinded[buttonID] = selectedCard;
            hand.BindCard(selectedCard);
            if (Manager<InputHandler>.Instance.PlayerUsingKeyboard)
            {
                switch (buttonID)
                {
                    case 0:
                        selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardSButton;
                        break;
                    case 1:
                        selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardDButton;
                        break;
                    case 2:
                        selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardAButton;
                        break;
                    case 3:
                        selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.KeyboardWButton;
                        break;
                }
            }
            else
            {
                switch (buttonID)
                {
                    case 0:
                        selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.XboxAButton;
                        break;
                    case 1:
                        selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.XboxBButton;
                        break;
                    case 2:
                        selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.XboxXButton;
                        break;
                    case 3:
                        selectedCard.buttonImage.sprite = Manager<ShopManager>.Instance.XboxYButton;
                        break;
                }
            }
    
            selectedCard.buttonImage.color = new Color32(255, 255, 255, 255);
    
            // Same rule as InputSpell: the displaced card is shown again only if the slot held an
            // item and a different card.
            if (replacedItem != null && prevCardThere != selectedCard)
            {
                hand.ShowCard(prevCardThere);
            }
        }
    }

    /// <summary>
    /// Takes effect once: the first call marks the player ready and tells this player's crystal
    /// helper; later calls do nothing. It writes the field directly, so the IsReady setter's
    /// ready-text RPC isn't sent.
    /// </summary>
    [PunRPC]
    public void InputReady()
    {
        if (isReady == false)
        {
            isReady = true;
            Manager<CrystalHandler>.Instance.crystalHelpers[playerIndex].Bought();
        }
    }

    /// <summary>
    /// Flips the field each time it is received, also bypassing the IsReady setter.
    /// </summary>
    [PunRPC]
    public void SetisReady()
    {
        if (isReady == false)
        {
            isReady = true;
        } else
        {
            isReady = false;
        }

    }

    /// <summary>
    /// Hands selectedCard to the panel's ability slot at that index, only while the hand part is
    /// active.
    /// </summary>
    public void InputEquip(int slot)
    {
        if (activePart == ShopPart3D.Hand)
        {
            panel.AbilitySlots[slot].SetEquippedItem(selectedCard);
        }
    }


    /// <summary>
    /// Moving past the first column wraps to the last: with 3 columns, left from 0 gives 2.
    /// </summary>
    public void InputMoveLeft()
    {
        selectX--;
        if (selectX < 0)
        {
            selectX = selectColumns - 1;
        }
    }
    /// <summary>
    /// Moving past the last column wraps to 0: with 3 columns, right from 2 gives 0.
    /// </summary>
    public void InputMoveRight()
    {
        selectX++;
        if (selectX >= selectColumns)
        {
            selectX = 0;
        }
    }
    /// <summary>
    /// Moving above the first row wraps to the last: with 3 rows, up from 0 gives 2.
    /// </summary>
    public void InputMoveUp()
    {
        selectY--;
        if (selectY < 0)
        {
            selectY = selectRows - 1;
        }
    }
    /// <summary>
    /// Moving below the last row wraps to 0: with 3 rows, down from 2 gives 0.
    /// </summary>
    public void InputMoveDown()
    {
        selectY++;
        if (selectY >= selectRows)
        {
            selectY = 0;
        }
    }

    /// <summary>
    /// The marker's target is set to the input only when at least one axis lies outside the dead
    /// zone, and is zero otherwise so the marker stops. With a dead zone of 0.2, (0.1, -0.5) passes
    /// because y is below -0.2, while (0.1, 0.1) gives zero.
    /// </summary>
    private void Movement(Marker target, Vector2 input)
    {
        if ((input.x > Manager<InputHandler>.Instance.axisDeadZone |
           input.x < -Manager<InputHandler>.Instance.axisDeadZone |
           input.y > Manager<InputHandler>.Instance.axisDeadZone |
           input.y < -Manager<InputHandler>.Instance.axisDeadZone))
        {
            target.Target = input;
        }
        else
        {
            target.Target = Vector3.zero;
        }
    }
    /// <summary>
    /// Button handler; it returns true when the action was handled here. The shared keyboard flag
    /// is copied only when this player uses the keyboard, so this method never sets it back to
    /// false.
    /// </summary>
    public bool DoAction(InputEnums.InputAction action, int playerNumber, InputEnums.ButtonState state)
    {
        if (player.UsingKeyboard)
        {
            Manager<InputHandler>.Instance.PlayerUsingKeyboard = player.UsingKeyboard;
        }
        switch (action)
        {
            case InputEnums.InputAction.Ready:
                // Holding Ready sets holdingReady, which makes the ring fill in Update; once the
                // fill reaches 0.99 it is set to 1, InputReady is sent buffered to all clients,
                // and holdReady stops further sends until the button is released.
                if (state == InputEnums.ButtonState.Hold && !holdReady)
                {
                    holdingReady = true;
                    if (selectionMarker.readyRing.fillAmount >= 0.99f)
                    {
                        holdReady = true;
                        selectionMarker.readyRing.fillAmount = 1;
                        GetComponent<PhotonView>().RPC("InputReady", PhotonTargets.AllBuffered);

                    }
                }
                else if (state == InputEnums.ButtonState.Released)
                {
                    holdReady = false;
                    holdingReady = false;
                }
                return true;
            case InputEnums.InputAction.Up:
                // Direction buttons move the marker with a unit vector in which negative y means
                // up; releasing an up, down, left or right button sends zero, which stops the
                // marker.
                usingMouse = false;
                if (state == InputEnums.ButtonState.Hold)
                {
                    player.UsingKeyboard = true;
                    Movement(selectionMarker, new Vector2(0, -1));
                }
                else if (state == InputEnums.ButtonState.Released)
                {
                    player.UsingKeyboard = true;
                    Movement(selectionMarker, new Vector2(0, 0));
                }
                return true;
            case InputEnums.InputAction.Down:
                usingMouse = false;
                if (state == InputEnums.ButtonState.Hold)
                {
                    player.UsingKeyboard = true;
                    Movement(selectionMarker, new Vector2(0, 1));
                }
                else if (state == InputEnums.ButtonState.Released)
                {
                    player.UsingKeyboard = true;
                    Movement(selectionMarker, new Vector2(0, 0));
                }
                return true;
            case InputEnums.InputAction.Left:
                usingMouse = false;
                if (state == InputEnums.ButtonState.Hold)
                {
                    player.UsingKeyboard = true;
                    Movement(selectionMarker, new Vector2(-1, 0));
                }
                else if (state == InputEnums.ButtonState.Released)
                {
                    player.UsingKeyboard = true;
                    Movement(selectionMarker, new Vector2(0, 0));
                }
                return true;
            case InputEnums.InputAction.Right:
                usingMouse = false;
                if (state == InputEnums.ButtonState.Hold)
                {
                    player.UsingKeyboard = true;
                    Movement(selectionMarker, new Vector2(1, 0));
                }
                else if (state == InputEnums.ButtonState.Released)
                {
                    player.UsingKeyboard = true;
                    Movement(selectionMarker, new Vector2(0, 0));
                }
                return true;
            case InputEnums.InputAction.NorthEast:
                usingMouse = false;
                if (state == InputEnums.ButtonState.Hold)
                {
                    player.UsingKeyboard = true;
                    Movement(selectionMarker, new Vector2(1, -1));
                }
                return true;
            case InputEnums.InputAction.NorthWest:
                usingMouse = false;
                if (state == InputEnums.ButtonState.Hold)
                {
                    player.UsingKeyboard = true;
                    Movement(selectionMarker, new Vector2(-1, -1));
                }
                return true;
            case InputEnums.InputAction.SouthEast:
                usingMouse = false;
                if (state == InputEnums.ButtonState.Hold)
                {
                    player.UsingKeyboard = true;
                    Movement(selectionMarker, new Vector2(1, 1));
                }
                return true;
            case InputEnums.InputAction.SouthWest:
                usingMouse = false;
                if (state == InputEnums.ButtonState.Hold)
                {
                    player.UsingKeyboard = true;
                    Movement(selectionMarker, new Vector2(-1, 1));
                }
                return true;
            // Returning false leaves the mouse click to whatever other handler gets it.
            case InputEnums.InputAction.MouseClick:
                usingMouse = true;
                return false;
            default:
                // Other actions act only on release. Select, Spell1 and Spell2 are ignored during
                // a ready hold; Spell3 and Spell4 aren't. Unlisted actions return false.
                if (state == InputEnums.ButtonState.Released)
                {
                    switch (action)
                    {
                        case InputEnums.InputAction.Select:
                            if (!holdingReady)
                            {
                                InputAccept();
                            }
                            break;
                        case InputEnums.InputAction.Return:
                            InputCancel();
                            break;
                        case InputEnums.InputAction.Spell1:
                            if (!holdingReady)
                            {
                                InputSpell(0);
                            }
                            break;
                        case InputEnums.InputAction.Spell2:
                            Debug.LogError("spells2!");
                            if (!holdingReady)
                            {
                                Debug.LogError("spells2! input true");
                                InputSpell(1);
                            }
                            break;
                        case InputEnums.InputAction.Spell3:
                            InputSpell(2);
                            break;
                        case InputEnums.InputAction.Spell4:
                            InputSpell(3);
                            break;
                        case InputEnums.InputAction.IngameMenu:
                            PunBehaviourManager<IngameMatch>.Instance.SetIngameMenu(joyNum, gameObject);
                            return true;
                        default:
                            return false;
                    }
                }
                else
                {
                    return false;
                }
                return true;
        }
    }
    /// <summary>
    /// True while Ready is held; streamed to other clients, and cleared by Accept and spell
    /// presses.
    /// </summary>
    public bool holdingReady = false;
    /// <summary>
    /// Moves the ring by one unit per second, up while Ready is held and down otherwise: from
    /// empty, about one second of holding reaches the 0.99 that DoAction needs.
    /// </summary>
    public void ReturnFillToZero()
    {

            if (!holdingReady)
            {
                selectionMarker.readyRing.fillAmount -= (1) * Time.deltaTime;

            }
            else
            {
                selectionMarker.readyRing.fillAmount += (1) * Time.deltaTime;
            }
    }
    /// <summary>
    /// Remember that a trigger axis went past its threshold, so the spell fires once when the axis
    /// comes back.
    /// </summary>
    private bool leftDown = false;
    private bool rightDown = false;
    private int idtaken0 = 0;
    private int idtaken1 = 0;
    /// <summary>
    /// Axis handler: a stick direction moves the grid cursor, not the marker, at most one step per
    /// joystickResetTime. With 0.2 seconds, a held stick gives about five steps a second. Ready
    /// here sends InputReady at once, without the hold.
    /// </summary>
    public bool DoAction(InputEnums.InputAction action, int playerNumber, float axisMovement)
    {
        switch (action)
        {
            case InputEnums.InputAction.Up:
                if (joystickTimer <= 0)
                {
                    player.UsingKeyboard = false;
                    joystickTimer = joystickResetTime;
                    InputMoveUp();
                }
                return true;
            case InputEnums.InputAction.Down:
                if (joystickTimer <= 0)
                {
                    player.UsingKeyboard = false;
                    joystickTimer = joystickResetTime;
                    InputMoveDown();
                }
                return true;
            case InputEnums.InputAction.Left:
                if (joystickTimer <= 0)
                {
                    player.UsingKeyboard = false;
                    joystickTimer = joystickResetTime;
                    InputMoveLeft();
                }
                return true;
            case InputEnums.InputAction.Right:
                if (joystickTimer <= 0)
                {
                    player.UsingKeyboard = false;
                    joystickTimer = joystickResetTime;
                    InputMoveRight();
                }
                return true;
            case InputEnums.InputAction.Select:
                if (!holdingReady)
                {
                    InputAccept();
                }
                return true;
            case InputEnums.InputAction.Return:
                InputCancel();
                return true;
            case InputEnums.InputAction.Ready:
                GetComponent<PhotonView>().RPC("InputReady", PhotonTargets.AllBuffered);
                return true;
            case InputEnums.InputAction.Spell1:
                if (!holdingReady)
                {
                    InputSpell(0);
                }
                return true;
            case InputEnums.InputAction.Spell2:
                InputSpell(1);
                return true;
            case InputEnums.InputAction.Spell3:
                // Spell3 fires when the axis falls back after going above 0.2: 0.5 and then 0
                // gives one cast, on the return.
                if (axisMovement > 0.2)
                {
                    leftDown = true;
                }
                else
                {
                    if (leftDown)
                    {
                        leftDown = false;
                        InputSpell(2);
                    }
                }
                return true;
            case InputEnums.InputAction.Spell4:
                // Spell4 mirrors Spell3 for the negative side, firing when the axis returns after
                // going below -0.2.
                if (axisMovement < -0.2)
                {
                    rightDown = true;
                }
                else
                {
                    if (rightDown)
                    {
                        rightDown = false;
                        InputSpell(3);
                    }
                }
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Set true by a mouse click and false by any direction button in the button DoAction.
    /// </summary>
    private bool usingMouse = false;

    /// <summary>
    /// Two-axis handler. Stick input outside the dead zone takes control from the keyboard; while
    /// the keyboard still has control, an idle stick's values don't overwrite the marker's target,
    /// so a held key isn't cancelled.
    /// </summary>
    public bool DoAction(InputEnums.InputAction action, int playerNumber, float axisMovementX, float axisMovementY)
    {
        switch (action)
        {
            case InputEnums.InputAction.Spell1:
                if (!holdingReady)
                {
                    InputSpell(0);
                }
                return true;
            case InputEnums.InputAction.Spell2:
                InputSpell(1);
                return true;
            case InputEnums.InputAction.Spell3:
                InputSpell(2);
                return true;
            case InputEnums.InputAction.Spell4:
                InputSpell(3);
                return true;
            case InputEnums.InputAction.Movement:
                if (axisMovementX > Manager<InputHandler>.Instance.axisDeadZone ||
                axisMovementY > Manager<InputHandler>.Instance.axisDeadZone ||
                axisMovementX < -Manager<InputHandler>.Instance.axisDeadZone ||
                axisMovementY < -Manager<InputHandler>.Instance.axisDeadZone)
                {
                    player.UsingKeyboard = false;
                }
                if (!player.UsingKeyboard)
                {
                    Movement(selectionMarker, new Vector2(axisMovementX, axisMovementY));
                }
                return true;
            case InputEnums.InputAction.RotateMovement:
                if (axisMovementX > Manager<InputHandler>.Instance.axisDeadZone ||
                    axisMovementY > Manager<InputHandler>.Instance.axisDeadZone ||
                    axisMovementX < -Manager<InputHandler>.Instance.axisDeadZone ||
                    axisMovementY < -Manager<InputHandler>.Instance.axisDeadZone)
                {
                    player.UsingKeyboard = false;
                }
                if (!player.UsingKeyboard)
                {
                    Movement(selectionMarker, new Vector2(axisMovementX, axisMovementY));
                }

                return true;
            default:
                return false;
        }
    }
    /// <summary>
    /// The owner writes selectY, selectX, isReady and holdingReady, and the others read them back
    /// in that order with the same types, so any new field must be added to both sides in the same
    /// place. The received isReady goes straight to the field, without the ready-text RPC.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            //We own this player: send the others our data

            stream.SendNext(selectY);
            stream.SendNext(selectX);
            stream.SendNext(isReady);
            stream.SendNext(holdingReady);
        }
        else if (stream.isReading)
        {
            selectY = (int)stream.ReceiveNext();
            selectX = (int)stream.ReceiveNext();
            isReady = (bool)stream.ReceiveNext();
            holdingReady = (bool)stream.ReceiveNext();
        }
    }

    private bool isReady = false;
    /// <summary>
    /// Setting this also sends the ready text to all clients, buffered for late joiners; code that
    /// writes isReady directly doesn't update the text.
    /// </summary>
    public bool IsReady
    {
        set
        {
            isReady = value;
            panel.GetComponent<PhotonView>().RPC("UpdateReadyText", PhotonTargets.AllBuffered, value);
        }
        get
        {
            return isReady;
        }
    }
    /// <summary>
    /// Latches once Ready has fired during a hold, so the same hold doesn't send it again; cleared
    /// on release.
    /// </summary>
    public bool holdReady = false;
}
