using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    public static GameObject Ground;
    public static ZapSafeZoneHandler Zones;
    public static WaveManager Waves;
    public static SpawnPointHandler EnemySpawnPoints;
    public static Enemy VoidlingPrefab;
    public static Enemy EyeballPrefab;
    public static TutorialManager Tutorial;
    public static TutorialSpawnManager TutorialSpawner;
    public static PoolManager Pool;

    // Big trigger volumes stay out of the raycasts that pick cards and ground points.
    private const int IgnoreRaycastLayer = 2;
    private const int TerrainLayer = 13;
    // Enemies and their spells share a layer of their own: a projectile skips targets on its own
    // layer, and a wizard's projectile drops to layer 0 once it may hit its caster.
    private const int EnemyLayer = 16;

    // The zones reach from below the ground to above the wizards' heads.
    private const float ZoneHeight = 4;
    private const float RingDepth = 5;
    private const int InnerZoneCount = 6;

    private static void BuildArena()
    {
        BuildGround();
        BuildZones();
        BuildEnemies();
        BuildWaves();
        BuildTutorial();
        BuildPool();
    }

    /// <summary>
    /// The floor of the arena, its top at y 0: the mouse is cast on it, and projectiles meet it.
    /// </summary>
    private static void BuildGround()
    {
        Ground = Node("Ground");
        Ground.tag = "Terrain";
        Ground.layer = TerrainLayer;
        Ground.transform.position = new Vector3(0, -0.5f, 0);
        Ground.AddComponent<BoxCollider>().size = new Vector3(60, 1, 60);
    }

    /// <summary>
    /// The shrinking arena: a square central zone that holds the wizards' spawn points, a ring of
    /// six inner tiles around it and a ring of twelve outer tiles, two above each inner tile. In a
    /// ring, a tile's left neighbour is the next one counterclockwise seen from above; an outer
    /// tile's zoneBelow is the inner tile under it. The central zone's emitters run parallel to
    /// innerZones, each on its side facing that inner tile.
    /// </summary>
    private static void BuildZones()
    {
        float reach = 4;
        if (SpawnPoints != null)
        {
            foreach (GameObject point in SpawnPoints)
            {
                Vector3 p = point.transform.position;
                reach = Mathf.Max(reach, Mathf.Max(Mathf.Abs(p.x), Mathf.Abs(p.z)));
            }
        }
        float centerHalf = reach + 1;
        // The corners of the inner ring's inner hexagon lie within the central square.
        float innerStart = centerHalf * 0.85f;
        float innerEnd = innerStart + RingDepth;
        float outerEnd = innerEnd + RingDepth;

        GameObject handlerObject = Node("ZapSafeZoneHandler");
        handlerObject.AddComponent<PhotonView>().viewID = 301;
        Zones = handlerObject.AddComponent<ZapSafeZoneHandler>();
        // A tile goes every 5 s; its light and particles fade for 5 x 1 s before it is gone.
        Zones.intervals = 5;
        Zones.waitTimeBeforeDetonation = 1;
        Zones.lineStartColor = new Color(0.4f, 0.3f, 1f);
        Zones.emitterStartColor = new Color(0.7f, 0.3f, 1f);
        Zones.lightStartColor = new Color(0.6f, 0.6f, 1f);
        Zones.endColor = Color.red;

        ZapSafeZone center = ArenaZone("SafeZone", handlerObject.transform, Vector3.zero, Quaternion.identity,
            new Vector3(2 * centerHalf, ZoneHeight, 2 * centerHalf), 310);
        // The eye of DefendTheEye: losing it loses the match.
        center.startHealth = 50;
        Zones.SafeZone = center.gameObject;

        var inner = new ZapSafeZone[InnerZoneCount];
        for (int i = 0; i < InnerZoneCount; i++)
        {
            float angle = i * 360f / InnerZoneCount;
            // An inner tile borders the central zone, which shows that wall itself.
            inner[i] = RingZone("InnerZone" + (i + 1), handlerObject.transform, angle, innerStart, innerEnd, 360f / InnerZoneCount, false, 311 + i);
            Zones.innerZones.Add(inner[i].gameObject);
            center.allEmitters.Add(ZoneEmitter("Emitter" + (i + 1), center.transform, Direction(angle) * innerStart));
        }
        for (int i = 0; i < InnerZoneCount; i++)
        {
            Link(inner[i], null, inner[(i + 1) % InnerZoneCount], inner[(i + InnerZoneCount - 1) % InnerZoneCount]);
        }

        int outerCount = 2 * InnerZoneCount;
        var outer = new ZapSafeZone[outerCount];
        for (int i = 0; i < outerCount; i++)
        {
            float angle = (i + 0.5f) * 360f / outerCount;
            outer[i] = RingZone("OuterZone" + (i + 1), handlerObject.transform, angle, innerEnd, outerEnd, 360f / outerCount, true, 321 + i);
            Zones.outerZones.Add(outer[i].gameObject);
        }
        for (int i = 0; i < outerCount; i++)
        {
            Link(outer[i], inner[(i + 1) / 2 % InnerZoneCount], outer[(i + 1) % outerCount], outer[(i + outerCount - 1) % outerCount]);
        }
    }

    private static Vector3 Direction(float angle)
    {
        float radians = angle * Mathf.Deg2Rad;
        return new Vector3(Mathf.Cos(radians), 0, Mathf.Sin(radians));
    }

    /// <summary>
    /// A tile of a ring: a box facing out from the middle along angle, from start to end, wide
    /// enough at its outer edge to leave no gap to its neighbours. Its emitters sit on its left
    /// and right sides and, for an outer tile, on its inner face (toward zoneBelow).
    /// </summary>
    private static ZapSafeZone RingZone(string name, Transform parent, float angle, float start, float end, float sector, bool middleEmitter, int viewId)
    {
        Vector3 direction = Direction(angle);
        float width = 2 * end * Mathf.Tan(sector / 2 * Mathf.Deg2Rad);
        float depth = end - start;
        ZapSafeZone zone = ArenaZone(name, parent, direction * ((start + end) / 2), Quaternion.LookRotation(direction),
            new Vector3(width, ZoneHeight, depth), viewId);
        if (middleEmitter)
        {
            zone.MiddleEmitter = ZoneEmitter("MiddleEmitter", zone.transform, new Vector3(0, 0, -depth / 2));
        }
        zone.LeftEmitter = ZoneEmitter("LeftEmitter", zone.transform, new Vector3(-width / 2, 0, 0));
        zone.RightEmitter = ZoneEmitter("RightEmitter", zone.transform, new Vector3(width / 2, 0, 0));
        return zone;
    }

    /// <summary>
    /// One zone: its trigger, its light, its border line, and the health bar that the zone finds
    /// by name under its canvas when it wakes.
    /// </summary>
    private static ZapSafeZone ArenaZone(string name, Transform parent, Vector3 position, Quaternion rotation, Vector3 size, int viewId)
    {
        GameObject tile = Node(name, parent);
        tile.layer = IgnoreRaycastLayer;
        tile.transform.position = position;
        tile.transform.rotation = rotation;
        tile.AddComponent<PhotonView>().viewID = viewId;
        BoxCollider area = tile.AddComponent<BoxCollider>();
        area.isTrigger = true;
        area.center = new Vector3(0, ZoneHeight / 2 - 1, 0);
        area.size = size;
        ZapSafeZone zone = tile.AddComponent<ZapSafeZone>();

        Light light = Node<Light>("Light", tile.transform);
        light.transform.localPosition = new Vector3(0, 3, 0);
        light.intensity = 2;
        // Particle systems named "Line" take the line colour, the others the emitter colour.
        Node<ParticleSystem>("Line", tile.transform);

        GameObject canvas = Node<Canvas>("Canvas", tile.transform).gameObject;
        canvas.transform.localPosition = new Vector3(0, 3, 0);
        Node<Image>("HealthBar", canvas.transform).fillAmount = 1;
        return zone;
    }

    /// <summary>
    /// The lightning wall on one edge of a zone, shown while the zone beyond that edge is gone.
    /// </summary>
    private static GameObject ZoneEmitter(string name, Transform zone, Vector3 localPosition)
    {
        GameObject emitter = Node<ParticleSystem>(name, zone).gameObject;
        emitter.transform.localPosition = localPosition;
        emitter.SetActive(false);
        return emitter;
    }

    private static void Link(ZapSafeZone zone, ZapSafeZone below, ZapSafeZone left, ZapSafeZone right)
    {
        zone.zoneBelow = below;
        zone.zoneLeft = left;
        zone.zoneRight = right;
    }

    /// <summary>
    /// The enemies of DefendTheEye, as prefabs in Resources (spawned by name), and the points
    /// around the arena's edge where they come in.
    /// </summary>
    private static void BuildEnemies()
    {
        // A void creature that runs at the nearest zone and hits it until the zone is gone.
        VoidlingPrefab = ArenaEnemy("Voidling", "Voidling");
        CapsuleCollider voidlingBody = VoidlingPrefab.gameObject.AddComponent<CapsuleCollider>();
        voidlingBody.center = new Vector3(0, 1, 0);
        voidlingBody.radius = 0.5f;
        voidlingBody.height = 2;
        VoidlingPrefab.Set("health", 30f);
        VoidlingPrefab.Set("damage", 5f);
        VoidlingPrefab.Set("attackRange", 0.5f);
        VoidlingPrefab.Set("rewardForKilling", 2);
        Resource(VoidlingPrefab.gameObject);

        // A floating eye that goes for the nearest living wizard and casts the start spell at it
        // from a distance.
        EyeballPrefab = ArenaEnemy("Eyeball", "Eyeball");
        SphereCollider eyeBody = EyeballPrefab.gameObject.AddComponent<SphereCollider>();
        eyeBody.center = new Vector3(0, 1.2f, 0);
        eyeBody.radius = 0.6f;
        EyeballPrefab.Set("health", 20f);
        EyeballPrefab.Set("moveSpeed", 12f);
        EyeballPrefab.Set("attackSpeed", 3f);
        EyeballPrefab.Set("attackRange", 7f);
        EyeballPrefab.Set("rewardForKilling", 3);
        EyeballPrefab.Set("ignoreBarriers", true);
        EyeballPrefab.Set("spellToCast", StartSpellItem);
        Resource(EyeballPrefab.gameObject);

        EnemySpawnPoints = Node<SpawnPointHandler>("SpawnPointHandler");
        const int pointCount = 12;
        for (int i = 0; i < pointCount; i++)
        {
            SpawnPoint point = Node<SpawnPoint>("EnemySpawnPoint" + (i + 1), EnemySpawnPoints.transform);
            point.transform.position = Direction(i * 360f / pointCount) * 20;
            point.transform.LookAt(Vector3.zero);
            EnemySpawnPoints.spawnPoints.Add(point);
        }
    }

    private static Enemy ArenaEnemy(string name, string type)
    {
        GameObject root = Node(name);
        root.layer = EnemyLayer;
        PhotonView view = root.AddComponent<PhotonView>();
        Rigidbody body = root.AddComponent<Rigidbody>();
        // No gravity here: the enemy keeps to the ground by not moving up or down.
        body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
        Animator animator = root.AddComponent<Animator>();
        Enemy enemy = root.AddComponent<Enemy>();
        enemy.pw = view;
        enemy.rb = body;
        enemy.animator = animator;
        enemy.Set("canControl", true);
        Type enemyType = typeof(Enemy).GetNestedType("EnemyType", BindingFlags.NonPublic);
        enemy.Set("enemyType", Enum.Parse(enemyType, type));
        return enemy;
    }

    /// <summary>
    /// The waves of DefendTheEye, one after each shop: more voidlings each wave, eyeballs from the
    /// third. Spawns stay at least 2 s apart per row even when four players halve the gaps, so the
    /// twelve spawn points, each busy for 3 s after use, are never all taken.
    /// </summary>
    private static void BuildWaves()
    {
        GameObject waveObject = Node("WaveManager");
        waveObject.AddComponent<PhotonView>().viewID = 302;
        Waves = waveObject.AddComponent<WaveManager>();
        for (int i = 1; i <= 10; i++)
        {
            Wave wave = Node<Wave>("Wave" + i, waveObject.transform);
            wave.enemies.Add(new EnemySpawnInfo(VoidlingPrefab, 2 + i, 4, 0));
            if (i >= 3)
            {
                wave.enemies.Add(new EnemySpawnInfo(EyeballPrefab, i / 2, 5, 0));
            }
            Waves.waves.Add(wave);
        }
    }

    /// <summary>
    /// The tutorial's four help panels, shown in turn as the tutorial ticks (shop, pick, battle,
    /// practice), and the practice enemy that stands still in the middle of the arena.
    /// </summary>
    private static void BuildTutorial()
    {
        Tutorial = Node<TutorialManager>("TutorialManager");
        var helpBoxes = (List<GameObject>)Tutorial.Get("HelpBoxes");
        string[] help =
        {
            "Welcome, wizard! Pick your hat, then press A or Enter when you are ready.",
            "Buy spells with your dust: move onto a card and press A or Enter.",
            "Bind your spells: press the spell button you want for the chosen card.",
            "Move with the stick or the mouse, hold a spell button to charge and release to cast: practise on the void creature!"
        };
        Transform canvas = Node<Canvas>("TutorialCanvas").transform;
        for (int i = 0; i < help.Length; i++)
        {
            GameObject box = Node("HelpBox" + (i + 1), canvas);
            Node<Image>("Background", box.transform);
            Label("Text", box.transform, help[i]);
            box.SetActive(false);
            helpBoxes.Add(box);
        }

        TutorialSpawner = Node<TutorialSpawnManager>("TutorialSpawnManager");
        GameObject spawnPoint = Node("PracticeSpawnPoint", TutorialSpawner.transform);
        spawnPoint.transform.position = Vector3.zero;
        TutorialSpawner.Set("spawnPoint", spawnPoint);
        TutorialSpawner.Set("enemyPrefab", VoidlingPrefab.gameObject);
    }

    /// <summary>
    /// The pool of spell results: the prefabs, replaced by networked copies when the first room is
    /// joined, and the eyeball's spell result too. The copies start active for a second, so they
    /// are made far off the arena, below and to the side: some burst as they start, and their
    /// bursts keep only x and z.
    /// </summary>
    private static void BuildPool()
    {
        GameObject poolObject = Node("PoolManager");
        PhotonView view = poolObject.AddComponent<PhotonView>();
        view.viewID = 303;
        Pool = poolObject.AddComponent<PoolManager>();
        GameObject spawnPos = Node("PoolSpawnPos", poolObject.transform);
        spawnPos.transform.position = new Vector3(100, -30, 100);
        Pool.Set("pw", view);
        Pool.Set("spawnPos", spawnPos);

        var results = new List<AbilityResult>();
        foreach (AbilityResult result in PooledResults)
        {
            results.Add(result);
        }
        AbilityResult eyeSpell = EyeballSpellResult();
        if (eyeSpell != null && !results.Contains(eyeSpell))
        {
            results.Add(eyeSpell);
        }
        Pool.AbilityResultPool = results;
    }

    private static AbilityResult EyeballSpellResult()
    {
        Ability ability = StartSpellItem != null && StartSpellItem.AbilityPrefab != null ? StartSpellItem.AbilityPrefab.GetComponent<Ability>() : null;
        if (ability == null || ability.projectileToSpawn == null)
        {
            return null;
        }
        return ability.projectileToSpawn.GetComponent<AbilityResult>();
    }
}
