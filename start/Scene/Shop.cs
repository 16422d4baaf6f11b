using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    /// <summary>
    /// The shop between rounds. Its object is inactive until IngameMatch.LoadShop shows it.
    /// </summary>
    public static ShopManager Shop;

    /// <summary>
    /// The four players' sides of the shop, by playerIndex (0-3). Each is inactive until
    /// ShopManager.SetUpShop activates the ones whose player is in the match.
    /// </summary>
    public static ShopUser[] ShopUsers;

    /// <summary>
    /// Height of the shop table's top. The table lies in the middle of the arena, where Marker's
    /// borders put it: x from -2.8 to 2.8 and z from -1.3 to 1.3, the shop cards within 1 of the
    /// middle, and each player's hand in a corner beyond x = -1 or x = 1.
    /// </summary>
    public const float ShopTableTop = 1f;

    // Scene view ids of the shop's PhotonViews.
    private const int ShopViewIds = 600;
    private static int shopViewCount;

    // Shop cards: 4 by 2 within the shop rectangle (-1 < x < 1, -1 < z < 1).
    private const int ShopCardCount = 8;
    private static readonly Vector3 ShopFirstCard = new Vector3(-0.66f, 0, 0.45f);
    private static readonly Vector2 ShopCardDistance = new Vector2(0.44f, -0.9f);

    // Hand cards: up to 7, as a deck holds at most 7 spells, 4 by 2 within the player's corner.
    private const int HandCardCount = 7;
    private static readonly Vector2 HandCardDistance = new Vector2(0.42f, -0.5f);

    // A card's collider, lying flat just above the table top.
    private static readonly Vector3 CardSize = new Vector3(0.3f, 0.02f, 0.4f);
    private const float CardHeight = 0.03f;

    private static void BuildShop()
    {
        shopViewCount = 0;
        int cardsLayer = LayerMask.NameToLayer("Cards");

        // The button icons that ShopManager holds (the hover buttons show two of them).
        Sprite xboxA = ShopSprite("XboxAButton");
        Sprite xboxB = ShopSprite("XboxBButton");
        Sprite xboxX = ShopSprite("XboxXButton");
        Sprite xboxY = ShopSprite("XboxYButton");
        Sprite keyW = ShopSprite("KeyboardWButton");
        Sprite keyA = ShopSprite("KeyboardAButton");
        Sprite keyS = ShopSprite("KeyboardSButton");
        Sprite keyD = ShopSprite("KeyboardDButton");
        Sprite switchUp = ShopSprite("SwitchUpButton");
        Sprite switchLeft = ShopSprite("SwitchLeftButton");
        Sprite switchDown = ShopSprite("SwitchDownButton");
        Sprite switchRight = ShopSprite("SwitchRightButton");

        GameObject root = Node("ShopManager");
        Shop = root.AddComponent<ShopManager>();
        ShopView(root);

        // The table that the "Up", "Down" and "Close" triggers raise, lower and close.
        Animator shopAnim = Node<Animator>("ShopTable", root.transform);
        Transform table = shopAnim.transform;

        // The surface that the mouse ray hits (ShopUser.Update): the whole table at its top, a
        // trigger so that it pushes no one.
        BoxCollider surface = Node<BoxCollider>("ShopCursorSurface", table);
        surface.gameObject.layer = LayerMask.NameToLayer("ShopCursor");
        surface.isTrigger = true;
        surface.size = new Vector3(5.6f, 0.1f, 2.6f);
        surface.transform.localPosition = new Vector3(0, ShopTableTop - surface.size.y / 2, 0);

        // The shop's cards, one per spell on offer; AddSomeShopCards fills slots 0-7.
        CardContainer shopCards = Node<CardContainer>("ShopCards", table);
        ShopView(shopCards.gameObject);
        shopCards.transform.localPosition = new Vector3(ShopFirstCard.x, ShopTableTop + CardHeight, ShopFirstCard.z);
        shopCards.Set("cardsPerRow", 4).Set("maxRows", 2).Set("cardDistance", ShopCardDistance);
        var shopMeshes = new List<SkinnedMeshRenderer>();
        for (int i = 0; i < ShopCardCount; i++)
        {
            shopMeshes.Add(ShopCard("ShopCard" + i, shopCards.transform, CardSlot(i, ShopCardDistance), true, cardsLayer));
        }
        shopCards.CardMeshs = shopMeshes;

        GameObject smoke = Node("SmokeBehindCards", table);
        smoke.SetActive(false);

        Text timer = Label("ShopTimer", root.transform, "30");

        ShopUsers = new ShopUser[4];
        for (int i = 0; i < 4; i++)
        {
            ShopUsers[i] = ShopUserFor(i, root.transform, shopCards, xboxA, keyA, cardsLayer);
        }

        // Users stays empty: SetUpShop's GetUser gathers the child ShopUsers and then keeps those
        // whose player is in the match, so no one goes through an absent player's ShopUser.
        Shop.Set("shop", shopCards)
            .Set("timeField", timer)
            .Set("shopAnim", shopAnim)
            .Set("match", Match);
        Shop.smokeBehindCards = smoke;
        Shop.XboxAButton = xboxA;
        Shop.XboxBButton = xboxB;
        Shop.XboxXButton = xboxX;
        Shop.XboxYButton = xboxY;
        Shop.KeyboardWButton = keyW;
        Shop.KeyboardAButton = keyA;
        Shop.KeyboardSButton = keyS;
        Shop.KeyboardDButton = keyD;
        Shop.SwitchUpButton = switchUp;
        Shop.SwitchLeftButton = switchLeft;
        Shop.SwitchDownButton = switchDown;
        Shop.SwitchRightButton = switchRight;
        Match.shop = Shop;

        // Hidden until LoadShop: while shown, ShopManager.Update runs the timer and ends the shop.
        root.SetActive(false);
    }

    /// <summary>
    /// One player's side of the shop: the marker, the deck and hand, the panel with the coins and
    /// the emitters. Player index 0-3 has its hand in the corner that Marker gives it.
    /// </summary>
    private static ShopUser ShopUserFor(int index, Transform parent, CardContainer shopCards, Sprite confirmXbox, Sprite confirmKeyboard, int cardsLayer)
    {
        GameObject go = Node("ShopUser" + (index + 1), parent);
        ShopUser user = go.AddComponent<ShopUser>();
        ShopView(go);

        // Hands: index 0 top left (x < -1, z > 0.1), 1 bottom left, 2 bottom right, 3 top right.
        bool left = index == 0 || index == 1;
        bool top = index == 0 || index == 3;
        var firstHandCard = new Vector3(left ? -2.53f : 1.27f, ShopTableTop + CardHeight, top ? 0.95f : -0.45f);

        // The marker starts on a shop card near the player's hand: 0, 4, 6 or 3 (the shop may
        // offer fewer than 8 spells, so not on the last card).
        int startCard = index == 0 ? 0 : index == 1 ? 4 : index == 2 ? 6 : 3;
        Vector3 markerStart = ShopFirstCard + CardSlot(startCard, ShopCardDistance);

        Marker marker = Node<Marker>("Marker", go.transform);
        ShopView(marker.gameObject);
        marker.transform.localPosition = new Vector3(markerStart.x, ShopTableTop, markerStart.z);
        marker.user = user;

        // The hover button over the selected card shows the confirm button's icon.
        Image hover = Node<Image>("HoverButton", marker.transform);
        Image confirmIcon = Node<Image>("ConfirmIcon", hover.transform);
        hover.gameObject.AddComponent<ShopButtonChanger>()
            .Set("platformSpriteDictionary", new PlatformSpriteDictionary
            {
                [PlatformButtons.PC_A] = confirmKeyboard,
                [PlatformButtons.Xbox_A] = confirmXbox
            })
            .Set("buttonimagesAndSpriteDictionary", new ButtonImagesAndSprite { [ButtonPos.BottomButton] = confirmIcon });
        hover.gameObject.SetActive(false);
        marker.hoverBtn = hover.gameObject;

        // Fills while Ready is held.
        Image ring = Node<Image>("ReadyRing", marker.transform);
        ring.fillAmount = 0;
        marker.readyRing = ring;

        // The deck shows no cards (CardContainer.Add keeps an empty entry per deck spell).
        CardContainer deck = Node<CardContainer>("Deck", go.transform);
        ShopView(deck.gameObject);
        deck.transform.localPosition = firstHandCard;
        deck.Set("isDeck", true);

        // The hand: one card per drawable spell, each hidden until Add shows it.
        CardContainer hand = Node<CardContainer>("Hand", go.transform);
        ShopView(hand.gameObject);
        hand.transform.localPosition = firstHandCard;
        hand.Set("isHand", true).Set("cardsPerRow", 4).Set("maxRows", 2).Set("cardDistance", HandCardDistance);
        var handMeshes = new List<SkinnedMeshRenderer>();
        for (int i = 0; i < HandCardCount; i++)
        {
            handMeshes.Add(ShopCard("HandCard" + i, hand.transform, CardSlot(i, HandCardDistance), false, cardsLayer));
        }
        hand.CardMeshs = handMeshes;

        PlayerPanel panel = Node<PlayerPanel>("PlayerPanel", go.transform);
        ShopView(panel.gameObject);
        panel.playerNumber = index;
        // One slot per ability button: in Normal2, EndShopping fills the empty ones up to this
        // count. Their equipped-item visual is only made on the legacy UIEquipController path.
        var slots = new AbilitySlot[4];
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = Node<AbilitySlot>("AbilitySlot" + i, panel.transform).Set("abilityIndex", i);
        }
        panel.AbilitySlots = slots;

        // The coin field's grandparent is the coin panel that the shop shows and hides.
        GameObject coinPanel = Node("CoinPanel", panel.transform);
        Image coinFrame = Node<Image>("CoinFrame", coinPanel.transform);
        panel.coinField = Label("Coins", coinFrame.transform, "0");
        coinPanel.SetActive(false);

        GameObject emitters = Node("PlayerEmitters", go.transform);
        emitters.SetActive(false);

        user.playerIndex = index;
        user.selectionMarker = marker;
        user.deck = deck;
        user.hand = hand;
        user.playerEmitters = emitters;
        user.Set("panel", panel).Set("shop", shopCards).Set("shopColumns", 4);

        go.SetActive(false);
        return user;
    }

    /// <summary>
    /// A card lying on the table: the Card with its body, and under it the mesh with the collider
    /// that the marker's ray hits. Returns the mesh, which the container lists.
    /// </summary>
    private static SkinnedMeshRenderer ShopCard(string name, Transform container, Vector3 localPosition, bool shown, int layer)
    {
        GameObject go = Node(name, container);
        go.layer = layer;
        go.transform.localPosition = localPosition;
        Card card = go.AddComponent<Card>();

        // Still on the table: the stand-in has no gravity to settle the cards.
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        go.AddComponent<CardSpin>();
        go.AddComponent<CardFreeze>();

        SkinnedMeshRenderer mesh = Node<SkinnedMeshRenderer>("Mesh", go.transform);
        mesh.gameObject.layer = layer;
        mesh.sharedMaterial = Paint(Color.white);
        mesh.gameObject.AddComponent<BoxCollider>().size = CardSize;
        mesh.gameObject.SetActive(shown);

        // The icon of the ability button the card is bound to, clear until bound.
        card.buttonImage = Node<Image>("ButtonIcon", go.transform);
        card.buttonImage.color = new Color(1, 1, 1, 0);
        return mesh;
    }

    /// <summary>
    /// The place of card i in a container, as CardContainer.PosFor lays it out in rows of 4.
    /// </summary>
    private static Vector3 CardSlot(int index, Vector2 distance)
    {
        return new Vector3(distance.x * (index % 4), 0, distance.y * (index / 4));
    }

    private static PhotonView ShopView(GameObject go)
    {
        PhotonView view = go.AddComponent<PhotonView>();
        view.viewID = ShopViewIds + ++shopViewCount;
        return view;
    }

    private static Sprite ShopSprite(string name)
    {
        return new Sprite { name = name };
    }
}
