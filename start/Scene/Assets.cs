using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    /// <summary>
    /// Every spell on sale: IngameMatch's allAvailableItems, in this order on every client.
    /// </summary>
    public static List<Item> Items;

    /// <summary>
    /// IngameMatch's start spell, put in empty slots; one of Items.
    /// </summary>
    public static Item StartSpellItem;

    /// <summary>
    /// IngameMatch's tutorialItems: the tutorial's shop deals them in this order.
    /// </summary>
    public static List<Item> TutorialItems;

    /// <summary>
    /// The result prefabs that the spells fire, for PoolManager's abilityResultPool. They are
    /// inactive, as pooled objects wait: whoever takes one from the pool activates it.
    /// </summary>
    public static List<AbilityResult> PooledResults;

    /// <summary>
    /// One for each mode that the mode selection offers, SelectGameMode aside.
    /// </summary>
    public static List<GameModeSettings> ModeSettings;

    /// <summary>
    /// The SelectGameMode settings, whose description shows before a mode is picked.
    /// </summary>
    public static GameModeSettings SelectModeSettings;

    public static GameObject WizardPrefab;
    public static PlayerPun PlayerPunPrefab;

    private static void BuildAssets()
    {
        PooledResults = new List<AbilityResult>();
        BuildSpells();
        BuildModeSettings();

        // Wizard.Fire loads it by name and plays the spell's cast sound on a copy under the wizard.
        GameObject soundImitter = Node("SoundImitter");
        soundImitter.AddComponent<AudioSource>().volume = 0.8f;
        // A started TriggerZone removes the copy once the sound is over.
        SelfRemoving(soundImitter, 2);
        Resource(soundImitter);

        WizardPrefab = BuildWizard();
        PlayerPunPrefab = BuildPlayerPun();
    }

    #region Spells
    private static void BuildSpells()
    {
        Color fire = new Color(1f, 0.45f, 0.1f);
        Color frost = new Color(0.5f, 0.85f, 1f);
        Color lightning = new Color(0.85f, 0.85f, 1f);
        Color tar = new Color(0.2f, 0.15f, 0.1f);
        Color sea = new Color(0.1f, 0.4f, 0.8f);
        Color force = new Color(0.8f, 0.4f, 1f);
        Color speed = new Color(0.3f, 1f, 0.4f);
        Color ward = new Color(0.9f, 0.9f, 0.6f);

        // The numbers, in order: a projectile's radius, speed, speed added by a full charge, life
        // time and hit damage; an explosion's radius, damage at its edge and at its centre, push
        // range, push at its edge and at its centre, life time and zone time; an ability's charge
        // mode, charge time, Position reach and cooldown.

        // Fireball: fired straight ahead, harder the longer it is charged; bursts where it ends.
        Projectile fireball = ProjectilePrefab("Fireball", 0.3f, 12, 12, 1.5f, 8,
            ExplosionPrefab("FireballExplosion", 2, 4, 20, 3, 0.5f, 1.5f, 1, 0),
            TrailPrefab("FireballTrail"));
        Item fireballItem = Spell("Fireball", "A ball of fire that bursts where it hits. Hold to throw it faster.", 2,
            AbilityPrefab("FireballAbility", AbilityChargeMode.Power, 1, 10, 1, fireball, new Vector3(0, 1, 0.8f), false, fire));

        // Frostbolt: slower, leaves a patch of frost (the effect is set at a fixed height).
        Projectile frostbolt = ProjectilePrefab("Frostbolt", 0.3f, 8, 10, 1.5f, 10,
            ExplosionPrefab("FrostboltFrost", 2.5f, 5, 12, 3, 0.3f, 0.8f, 0.5f, 2),
            TrailPrefab("FrostboltTrail"));
        Item frostboltItem = Spell("Frostbolt", "A bolt of ice that leaves a patch of frost behind.", 3,
            AbilityPrefab("FrostboltAbility", AbilityChargeMode.Power, 1, 10, 3, frostbolt, new Vector3(0, 1, 0.8f), false, frost));

        // Lightning: strikes the aimed spot from above at once.
        Projectile lightningBolt = ProjectilePrefab("Lightning", 0.3f, 40, 0, 1, 15,
            ExplosionPrefab("LightningStrike", 2, 5, 15, 2, 0.2f, 0.6f, 0.5f, 0), null);
        lightningBolt.Set("instantHit", true);
        Item lightningItem = Spell("Lightning", "Calls a bolt down on the spot you aim at.", 4,
            AbilityPrefab("LightningAbility", AbilityChargeMode.Position, 1, 10, 3, lightningBolt, new Vector3(0, 6, 0), true, lightning));

        // TarPit: a spinning blob that stops on anything but a wizard, or where aimed, and leaves a pit.
        Projectile tarPit = ProjectilePrefab("TarPit", 0.4f, 10, 0, 2, 5,
            ExplosionPrefab("TarPitPit", 2.5f, 4, 10, 2.5f, 0.1f, 0.3f, 3, 3), TrailPrefab("TarPitTrail"));
        tarPit.Set("rotationSpeed", 720f);
        Item tarPitItem = Spell("Tar Pit", "Throws a blob of tar that leaves a pit where it lands, hurting whoever walks in.", 3,
            AbilityPrefab("TarPitAbility", AbilityChargeMode.Position, 1, 8, 6, tarPit, new Vector3(0, 0.6f, 0.8f), false, tar));

        // Whale: dropped from high over the aimed spot, out of a portal that the spell opens there
        // (a SpawnEffect). Its collider is a trigger: it hits only the ground (tagged Terrain) and
        // bursts there. The portal's name must not hold "Whale", as the pool finds the whale by a
        // part of its name.
        Projectile whale = ProjectilePrefab("Whale", 1.5f, 25, 0, 4, 20,
            ExplosionPrefab("WhaleSplash", 3.5f, 15, 35, 3.5f, 0.8f, 2, 1, 0), null, true);
        GameObject portal = Node("SkyPortal");
        portal.AddComponent<PhotonView>();
        SpawnEffect skyPortal = portal.AddComponent<SpawnEffect>();
        skyPortal.Set("lifeTime", 1.5f).Set("abilityToSpawn", whale);
        Node<ParticleSystem>("Swirl", portal.transform);
        Pooled(skyPortal);
        Item whaleItem = Spell("Whale", "Drops a whale on the spot you aim at.", 5,
            AbilityPrefab("WhaleAbility", AbilityChargeMode.Position, 1.2f, 10, 8, skyPortal, new Vector3(0, 20, 0), true, sea));

        // ShockWave: a ring growing out of the caster that pushes everyone near away.
        GameObject wave = Node("ShockWave");
        wave.AddComponent<PhotonView>();
        SphereCollider waveSphere = wave.AddComponent<SphereCollider>();
        waveSphere.isTrigger = true;
        waveSphere.radius = 0.5f;
        waveSphere.center = new Vector3(0, 1, 0);
        ShockWave shockWave = wave.AddComponent<ShockWave>();
        shockWave.Set("lifetime", 0.5f).Set("pushLifeTime", 0.4f).Set("maxRadius", 5.5f)
            .Set("pushStrengthMult", 1.5f).Set("strengthIncreaseMult", 1f).Set("damageAmount", 50f);
        Node<ParticleSystem>("Ring", wave.transform);
        Pooled(shockWave);
        Item shockWaveItem = Spell("Shock Wave", "Pushes everyone around you away.", 3,
            AbilityPrefab("ShockWaveAbility", AbilityChargeMode.Power, 0.3f, 10, 5, shockWave, Vector3.zero, false, force));

        // SpeedBoost: goes with the caster for a while, faster, pushing whoever it runs into.
        GameObject boost = Node("SpeedBoost");
        boost.AddComponent<PhotonView>();
        SphereCollider boostSphere = boost.AddComponent<SphereCollider>();
        boostSphere.isTrigger = true;
        boostSphere.radius = 1;
        boostSphere.center = new Vector3(0, 1, 0);
        PushingSpeedBoost speedBoost = boost.AddComponent<PushingSpeedBoost>();
        speedBoost.Set("speedIncrease", 10f).Set("lifeTime", 3f).Set("pushStrengthMult", 1.2f);
        Node<ParticleSystem>("Sparks", boost.transform);
        Pooled(speedBoost);
        Item speedBoostItem = Spell("Speed Boost", "Run faster for a while and bowl over whoever is in the way.", 2,
            AbilityPrefab("SpeedBoostAbility", AbilityChargeMode.Power, 0.2f, 10, 6, speedBoost, Vector3.zero, false, speed));

        // Shield: a dome that goes with its caster and takes the spells' damage until it breaks.
        // Shield keeps it from pushing its caster out; its body lets the explosions meet it.
        GameObject dome = Node("Shield");
        dome.AddComponent<PhotonView>();
        dome.AddComponent<Rigidbody>().isKinematic = true;
        SphereCollider domeSphere = dome.AddComponent<SphereCollider>();
        domeSphere.radius = 1.5f;
        domeSphere.center = new Vector3(0, 1, 0);
        Shield shield = dome.AddComponent<Shield>();
        shield.health = 20;
        shield.Set("lifeTime", 6f);
        Node<MeshRenderer>("Dome", dome.transform).sharedMaterial = Paint(ward);
        Pooled(shield);
        Item shieldItem = Spell("Shield", "A dome around you that takes the spells' damage until it breaks.", 3,
            AbilityPrefab("ShieldAbility", AbilityChargeMode.Power, 0.2f, 10, 8, shield, Vector3.zero, false, ward));

        // Barrier: a standing wall put in front of the caster, which stops spells.
        GameObject wall = Node("Barrier");
        wall.AddComponent<PhotonView>();
        BoxCollider wallBox = wall.AddComponent<BoxCollider>();
        wallBox.size = new Vector3(3, 2, 0.4f);
        wallBox.center = new Vector3(0, 1, 0);
        ShieldObject barrier = wall.AddComponent<ShieldObject>();
        barrier.Health = 40;
        barrier.Set("lifeTime", 8f);
        Node<MeshRenderer>("Wall", wall.transform).sharedMaterial = Paint(ward);
        Pooled(barrier);
        Item barrierItem = Spell("Barrier", "Puts up a wall in front of you that stops spells.", 3,
            AbilityPrefab("BarrierAbility", AbilityChargeMode.Power, 0.2f, 10, 8, barrier, new Vector3(0, 0, 3), false, ward));

        // MagicMine: laid in front of the caster; it blows when someone else steps on it or a spell
        // flies into it.
        GameObject mineObject = Node("MagicMine");
        mineObject.AddComponent<PhotonView>();
        SphereCollider mineSphere = mineObject.AddComponent<SphereCollider>();
        mineSphere.isTrigger = true;
        mineSphere.radius = 0.8f;
        MagicMine mine = mineObject.AddComponent<MagicMine>();
        mine.Set("explosionPrefab", ExplosionPrefab("MagicMineBlast", 2.5f, 8, 25, 3, 0.5f, 1.5f, 1, 0));
        Node<MeshRenderer>("Rune", mineObject.transform).sharedMaterial = Paint(fire);
        Pooled(mine);
        Item mineItem = Spell("Magic Mine", "Lays a mine that blows when someone else steps on it or a spell hits it.", 3,
            AbilityPrefab("MagicMineAbility", AbilityChargeMode.Power, 0.2f, 10, 4, mine, new Vector3(0, 0, 1), false, fire));

        // BatterSwing: a bat swung in front of the caster, and the swoosh that it leaves at the
        // caster's right; both send spells back the way the caster faces.
        GameObject bat = Node("BatterSwing");
        bat.tag = "ReflectingObject";
        bat.AddComponent<PhotonView>();
        SphereCollider batSphere = bat.AddComponent<SphereCollider>();
        batSphere.radius = 0.8f;
        batSphere.center = new Vector3(0, 1, 1.4f);
        BatterSwing batterSwing = bat.AddComponent<BatterSwing>();
        batterSwing.Set("swingTime", 0.5f);
        GameObject swoosh = Node<ParticleSystem>("Swoosh", bat.transform).gameObject;
        swoosh.tag = "ReflectingObject";
        SphereCollider swooshSphere = swoosh.AddComponent<SphereCollider>();
        swooshSphere.radius = 0.6f;
        swooshSphere.center = new Vector3(1.2f, 1, 0.5f);
        swoosh.AddComponent<BatParticleCollision>();
        Pooled(batterSwing);
        Item batItem = Spell("Batter Swing", "Swing a bat that sends spells back the way you face.", 2,
            AbilityPrefab("BatterSwingAbility", AbilityChargeMode.Power, 0.1f, 10, 2, batterSwing, Vector3.zero, false, speed));

        // Balloon: lifts its caster over the spells that fly low, until it pops.
        GameObject balloonObject = Node("Balloon");
        balloonObject.AddComponent<PhotonView>();
        BalloonAbilityResult balloon = balloonObject.AddComponent<BalloonAbilityResult>();
        balloon.Set("flyTime", 3f).Set("flyHeight", 2f);
        Node<MeshRenderer>("Balloon", balloonObject.transform).sharedMaterial = Paint(force);
        Pooled(balloon);
        Item balloonItem = Spell("Balloon", "Float up out of reach for a while; you cannot cast, and a hit pops it.", 2,
            AbilityPrefab("BalloonAbility", AbilityChargeMode.Power, 0.1f, 10, 8, balloon, Vector3.zero, false, force));

        Items = new List<Item> { fireballItem, frostboltItem, lightningItem, tarPitItem, whaleItem, shockWaveItem, speedBoostItem,
            shieldItem, barrierItem, mineItem, batItem, balloonItem };
        StartSpellItem = fireballItem;
        // The tutorial deals one spell of each charge mode first, then the rest.
        TutorialItems = new List<Item> { fireballItem, lightningItem, shockWaveItem, frostboltItem, speedBoostItem, tarPitItem, whaleItem,
            shieldItem, barrierItem, mineItem, batItem, balloonItem };
    }

    private static Item Spell(string itemName, string description, int cost, GameObject abilityPrefab)
    {
        Item item = ScriptableObject.CreateInstance<Item>();
        item.name = itemName.Replace(" ", "");
        item.ItemName = itemName;
        item.Description = description;
        item.Cost = cost;
        item.Picture = new Sprite { name = item.name + "Rune" };
        // SpellCameraHandler draws the card into it.
        item.Texture = new RenderTexture(256, 384, 16) { name = item.name + "Card" };
        item.AbilityPrefab = abilityPrefab;
        return item;
    }

    /// <summary>
    /// The prefab a wizard binds to a slot: in Resources, since online it is instantiated by name.
    /// </summary>
    private static GameObject AbilityPrefab(string name, AbilityChargeMode chargeMode, float chargeTime, float positionChargeDistance,
        float cooldown, AbilityResult result, Vector3 spawnOffset, bool spawnAboveTarget, Color color)
    {
        GameObject root = Node(name);
        root.AddComponent<PhotonView>();
        Ability ability = root.AddComponent<Ability>();
        ability.Set("chargeMode", chargeMode).Set("chargeTime", chargeTime).Set("positionChargeDistance", positionChargeDistance);
        ability.cooldown = cooldown;
        ability.castingAudio = new AudioClip { name = name + "Charging" };
        ability.onCastAudio = new AudioClip { name = name + "Cast" };
        ability.color = color;
        ability.projectileToSpawn = result.gameObject;
        ability.projectileSpawnOffset = spawnOffset;
        ability.spawnAboveTarget = spawnAboveTarget;
        return Resource(root);
    }

    /// <summary>
    /// A pooled projectile: a solid sphere (hits come through OnCollisionEnter), moved by its
    /// Rigidbody, with the DamageOnHit that listens to its hits.
    /// </summary>
    private static Projectile ProjectilePrefab(string name, float radius, float speed, float powerSpeedChange, float lifeTime, float damage,
        ProjectileHitEffect explosion, ProjectileTrail trail, bool trigger = false)
    {
        GameObject root = Node(name);
        root.AddComponent<PhotonView>();
        SphereCollider sphere = root.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = trigger;
        Projectile projectile = root.AddComponent<Projectile>();
        root.AddComponent<DamageOnHit>().Set("damageAmount", damage);
        projectile.Set("rb", root.GetComponent<Rigidbody>()).Set("speed", speed).Set("powerSpeedChange", powerSpeedChange)
            .Set("lifeTime", lifeTime).Set("explosionPrefab", explosion).Set("trailPrefab", trail);
        Pooled(projectile);
        return projectile;
    }

    /// <summary>
    /// Registers a finished result prefab, inactive, for the pool.
    /// </summary>
    private static void Pooled(AbilityResult result)
    {
        result.gameObject.SetActive(false);
        PooledResults.Add(result);
        Resource(result.gameObject);
    }

    /// <summary>
    /// What a projectile leaves where it ends: a trigger sphere that pushes and damages, less
    /// towards its edge. With zoneTime, a TriggerZone keeps the object that long once started.
    /// </summary>
    private static ProjectileExplosion ExplosionPrefab(string name, float radius, float minDamage, float maxDamage, float pushRange,
        float minPush, float maxPush, float lifetime, float zoneTime)
    {
        GameObject root = Node(name);
        root.AddComponent<PhotonView>();
        SphereCollider sphere = root.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = radius;
        ProjectileExplosion explosion = root.AddComponent<ProjectileExplosion>();
        explosion.Set("minDamage", minDamage).Set("maxDamage", maxDamage).Set("maxPushRange", pushRange)
            .Set("minPushStrengthMultiplier", minPush).Set("maxPushStrengthMultiplier", maxPush).Set("lifetime", lifetime);
        if (zoneTime > 0)
        {
            explosion.Set("_dontDestroyGameObject", true);
            root.AddComponent<TriggerZone>().Set("timeActive", zoneTime);
        }
        Node<ParticleSystem>("Burst", root.transform);
        Engine.Prefab(root);
        return explosion;
    }

    private static ProjectileTrail TrailPrefab(string name)
    {
        GameObject root = Node(name);
        ProjectileTrail trail = root.AddComponent<ProjectileTrail>();
        Node<ParticleSystem>("Particles", root.transform);
        Engine.Prefab(root);
        return trail;
    }

    /// <summary>
    /// A TriggerZone started from the prefab (go) removes its object after timeActive.
    /// </summary>
    private static void SelfRemoving(GameObject root, float seconds)
    {
        root.AddComponent<TriggerZone>().Set("go", true).Set("timeActive", seconds);
    }
    #endregion

    #region Game modes
    private static void BuildModeSettings()
    {
        SelectModeSettings = ModeSetting(GameMode.SelectGameMode, "Pick a game mode with left and right.", 0, 0, 0, 0, 0);
        ModeSettings = new List<GameModeSettings>
        {
            ModeSetting(GameMode.WizardRumble, "Buy spells between rounds; each one is yours to cast at once. The last wizard standing wins the round.", 6, 2, 3, 1, 0),
            ModeSetting(GameMode.Normal2, "Buy spells into your deck, then pick which ones to take into the round.", 6, 2, 3, 1, 0),
            ModeSetting(GameMode.Roulette, "Every round deals you random spells.", 0, 2, 3, 1, 0),
            ModeSetting(GameMode.Dodgeball, "Only the spells you buy: empty slots stay empty.", 6, 2, 3, 1, 0),
            ModeSetting(GameMode.Bumbercar, "Push the others out of the arena; empty slots stay empty.", 6, 2, 3, 1, 0),
            ModeSetting(GameMode.DevMode, "Plenty of dust to try every spell.", 99, 10, 10, 5, 0),
            ModeSetting(GameMode.Chaos, "Every spell you cast turns into another one.", 0, 2, 3, 1, 0),
            ModeSetting(GameMode.DefendTheEye, "Together against waves of void creatures: keep them from the eye.", 6, 2, 3, 1, 1),
            ModeSetting(GameMode.Tutorial, "Learn to buy, bind and cast spells.", 10, 2, 3, 1, 1)
        };
    }

    private static GameModeSettings ModeSetting(GameMode mode, string description, int startingDust, int winningDust, int roundDust,
        int dustPerWizardKill, int dustPerVoidlingKill)
    {
        GameModeSettings settings = ScriptableObject.CreateInstance<GameModeSettings>();
        settings.name = mode.ToString();
        settings.GameMode = mode;
        settings.Description = description;
        settings.StartingDust = startingDust;
        settings.WinningDust = winningDust;
        settings.RoundDust = roundDust;
        settings.DustPerWizardKill = dustPerWizardKill;
        settings.DustPerVoidlingKill = dustPerVoidlingKill;
        return settings;
    }
    #endregion

    #region Players
    private static GameObject BuildWizard()
    {
        GameObject root = Node("Wizard");
        root.AddComponent<PhotonView>();
        Rigidbody body = root.AddComponent<Rigidbody>();
        body.constraints = RigidbodyConstraints.FreezeRotation;
        // The only collider of the wizard: the safe zones and the spells look for the Wizard on it.
        CapsuleCollider capsule = root.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 1, 0);
        capsule.radius = 0.5f;
        capsule.height = 2;
        root.AddComponent<AudioSource>().volume = 0.8f;
        Wizard wizard = root.AddComponent<Wizard>();
        // Turns the keyboard player towards the mouse; off, as Wizard does that itself.
        LookAtMouse lookAtMouse = root.AddComponent<LookAtMouse>();
        lookAtMouse.speed = 10;
        lookAtMouse.enabled = false;

        // The model: its Animator is the one PhotonAnimatorView syncs (Wizard.Start finds it).
        GameObject model = Node("Model", root.transform);
        Animator animator = model.AddComponent<Animator>();
        model.AddComponent<PhotonAnimatorView>();
        SkinnedMeshRenderer skin = Node<SkinnedMeshRenderer>("Body", model.transform);
        skin.gameObject.tag = "PlayerColor";
        skin.sharedMaterial = Paint(Color.gray);
        SkinnedMeshRenderer robe = Node<SkinnedMeshRenderer>("Robe", model.transform);
        robe.sharedMaterial = Paint(Color.gray);

        // One hat and one beard show at a time; the hat selection swaps them.
        Transform hatParent = Node("Hats", model.transform).transform;
        hatParent.localPosition = new Vector3(0, 2, 0);
        List<GameObject> hats = Wearables(hatParent, Color.gray, "PointyHat", "FloppyHat", "Crown");
        Transform beardParent = Node("Beards", model.transform).transform;
        beardParent.localPosition = new Vector3(0, 1.5f, 0.2f);
        List<GameObject> beards = Wearables(beardParent, Color.white, "LongBeard", "ShortBeard", "Moustache");

        // Aiming: the line for Power spells, the markers at the charge's end.
        GameObject line = Node("TargettingLine", root.transform);
        line.transform.localPosition = new Vector3(0, 0.1f, 0);
        line.AddComponent<LineRenderer>().sharedMaterial = Paint(Color.white);
        TargettingLine targettingLine = line.AddComponent<TargettingLine>();
        // Active, as SetUpColors tints its renderer right after the wizard spawns.
        GameObject powerMarker = Node("PowerMarker", root.transform);
        Node<MeshRenderer>("Arrow", powerMarker.transform).sharedMaterial = Paint(Color.white);
        MeshRenderer positionMarker = Node<MeshRenderer>("PositionMarker", root.transform);
        positionMarker.sharedMaterial = Paint(Color.white);
        positionMarker.gameObject.SetActive(false);

        GameObject leftCastEmitter = Node<ParticleSystem>("LeftCastEmitter", root.transform).gameObject;
        leftCastEmitter.transform.localPosition = new Vector3(-0.5f, 1.2f, 0.3f);
        leftCastEmitter.SetActive(false);
        GameObject rightCastEmitter = Node<ParticleSystem>("RightCastEmitter", root.transform).gameObject;
        rightCastEmitter.transform.localPosition = new Vector3(0.5f, 1.2f, 0.3f);
        rightCastEmitter.SetActive(false);

        // Shown during a match only.
        GameObject healthBarGO = Node("HealthBar", root.transform);
        healthBarGO.transform.localPosition = new Vector3(0, 2.8f, 0);
        Image healthBar = Node<Image>("Health", healthBarGO.transform);
        Image pushBar = Node<Image>("Push", healthBarGO.transform);
        healthBarGO.SetActive(false);
        GameObject playerCircleGO = Node("PlayerCircle", root.transform);
        playerCircleGO.transform.localPosition = new Vector3(0, 0.05f, 0);
        playerCircleGO.AddComponent<PlayerCircle>();
        Image circleImage = Node<Image>("Circle", playerCircleGO.transform);
        Image circleArrowImage = Node<Image>("Arrow", playerCircleGO.transform);
        playerCircleGO.SetActive(false);

        // The pop-up of each slot's spell over the wizard when it fires.
        AbilityPopUpController popUps = Node<AbilityPopUpController>("AbilityPopUps", root.transform);
        popUps.transform.localPosition = new Vector3(0, 3.2f, 0);
        for (int slot = 0; slot < 4; slot++)
        {
            AbilityTweener tweener = Node<AbilityTweener>("AbilityPopUp" + (slot + 1), popUps.transform);
            tweener.abilityImage = Node<Image>("Picture", tweener.transform);
            tweener.abilityImage.gameObject.SetActive(false);
            popUps.abilityTweeners.Add(tweener);
        }

        // The hat selection arrows, in pairs (left, right) for hat, beard and robe: the order that
        // SelectionArrowManager.ChangeSelection indexes them by.
        GameObject arrows = Node("HatSelectionArrows", root.transform);
        arrows.transform.localPosition = new Vector3(0, 1, 0);
        string[] categories = { "Hat", "Beard", "Robe" };
        for (int category = 0; category < categories.Length; category++)
        {
            foreach (int direction in new[] { -1, 1 })
            {
                GameObject arrow = Node("HatSelectionArrow" + categories[category] + (direction < 0 ? "Left" : "Right"), arrows.transform);
                arrow.tag = "SelectionArrows";
                arrow.transform.localPosition = new Vector3(direction * 0.9f, 1.2f - category * 0.6f, 0);
                arrow.AddComponent<Image>();
                arrow.AddComponent<Outline>().enabled = false;
                arrow.AddComponent<UIMenuObject>();
                arrow.AddComponent<HatSelectionArrowMouseClick>().Set("_catergory", category).Set("_direction", direction);
            }
        }

        // Effects the wizard spawns: the lightning when outside the safe zone (networked), the poof
        // and the trail of its dust when it dies.
        GameObject outOfZone = Node("OutOfSafeZoneLightning");
        outOfZone.AddComponent<PhotonView>();
        outOfZone.AddComponent<ParticleSystem>();
        SelfRemoving(outOfZone, 1);
        Resource(outOfZone);
        GameObject poof = Node<ParticleSystem>("DeathPoof").gameObject;
        Engine.Prefab(poof);
        GameObject magicTrail = Node<ParticleSystem>("MagicTrail").gameObject;
        Engine.Prefab(magicTrail);

        wizard.animator = animator;
        // None: empty slots get the start spell when the shop ends, and the spells bought stay.
        wizard.Set("initialAbilities", new Item[0]);
        wizard.Set("targettingLine", targettingLine).Set("positionMarkerPrefab", positionMarker.gameObject)
            .Set("powerMarkerPrefab", powerMarker).Set("chargeMarker", powerMarker);
        wizard.Set("healthBar", healthBar).Set("pushBar", pushBar);
        wizard.HealthBarGO = healthBarGO;
        wizard.PlayerCircleGO = playerCircleGO;
        wizard.PlayerCircleImage = circleImage;
        wizard.PlayerCirlceArrowImage = circleArrowImage;
        // The HUD's bars and pictures come with SetupPlayerUI; until then the slots have none.
        wizard.Set("abilityBars", new Image[4]).Set("abilityPics", new Image[4]);
        wizard.Set("lookAtMouseScript", lookAtMouse);
        wizard.OutOfSafeZoneLightning = outOfZone;
        wizard.poof = poof;
        wizard.magicTrail = magicTrail;
        // About 3.6 units a second at full speed with this drag.
        wizard.Set("moveSpeed", 20f).Set("minSpeed", 10f).Set("moveDrag", 5f);
        wizard.Set("basePushStrength", 10f).Set("pushStrengthIncrease", 2f).Set("baseHealth", 100f);
        wizard.abilitySlotCount = 4;
        wizard.Set("killTypes", new List<string> { "BLASTED", "FRIED", "FLATTENED", "OBLITERATED", "SENT FLYING" });
        wizard.wizardHats = hats;
        wizard.wizardBeards = beards;
        wizard.hatParent = hatParent;
        wizard.beardParent = beardParent;
        wizard.RobeMat = robe.gameObject;
        wizard.leftCastEmitter = leftCastEmitter;
        wizard.rightCastEmitter = rightCastEmitter;
        wizard.abPopController = popUps;
        // The shop binds cards by slot, so the list holds a place for each of the four.
        wizard.cardsCurrentlyBinded = new List<Card> { null, null, null, null };
        // A slot for each spell, so that the first shop can bind into them.
        wizard.activeAbilities.AddRange(new Ability[4]);
        return Resource(root);
    }

    /// <summary>
    /// Hats or beards under their parent, the first one worn.
    /// </summary>
    private static List<GameObject> Wearables(Transform parent, Color color, params string[] names)
    {
        var wearables = new List<GameObject>();
        foreach (string name in names)
        {
            MeshRenderer renderer = Node<MeshRenderer>(name, parent);
            renderer.sharedMaterial = Paint(color);
            renderer.gameObject.SetActive(wearables.Count == 0);
            wearables.Add(renderer.gameObject);
        }
        return wearables;
    }

    private static PlayerPun BuildPlayerPun()
    {
        GameObject root = Node("PlayerPun");
        root.AddComponent<PhotonView>();
        PlayerPun playerPun = root.AddComponent<PlayerPun>();
        playerPun.playerPrefab = WizardPrefab;
        root.AddComponent<LocalHandler>();
        Resource(root);
        return playerPun;
    }
    #endregion
}
