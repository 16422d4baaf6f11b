using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AbilityTests
{
    private class Arena
    {
        public Wizard Wizard;
        public Ability Spell;
        public Projectile[] Pool;
    }

    private static readonly Vector3 SpawnOffset = new Vector3(0, 0, 1);

    // Player 1's wizard with a fireball bound to slot 0, in an offline room (a spell starts its
    // projectile through an RPC), with two fireballs in the pool.
    private static Arena Load()
    {
        var arena = new Arena();
        Item fireball = null;
        Scene.Load(() =>
        {
            GameObject projectilePrefab = Engine.Prefab(new GameObject("Fireball"));
            projectilePrefab.AddComponent<Rigidbody>();
            projectilePrefab.AddComponent<PhotonView>();
            projectilePrefab.AddComponent<Projectile>().LifeTime = 10;
            projectilePrefab.AddComponent<DamageOnHit>();

            GameObject abilityPrefab = Engine.Prefab(new GameObject("FireballAbility"));
            abilityPrefab.AddComponent<PhotonView>();
            var ability = abilityPrefab.AddComponent<Ability>();
            ability.projectileToSpawn = projectilePrefab;
            ability.projectileSpawnOffset = SpawnOffset;
            ability.cooldown = 1;
            Engine.AddResource("FireballAbility", abilityPrefab);

            fireball = ScriptableObject.CreateInstance<Item>();
            fireball.name = "Fireball";
            fireball.Picture = new Sprite();
            fireball.AbilityPrefab = abilityPrefab;

            // The pool as StartPool leaves it: an instance of each result, switched off.
            var pool = new GameObject("PoolManager").AddComponent<PoolManager>();
            arena.Pool = new Projectile[2];
            for (int i = 0; i < arena.Pool.Length; i++)
            {
                arena.Pool[i] = Object.Instantiate(projectilePrefab).GetComponent<Projectile>();
                arena.Pool[i].gameObject.SetActive(false);
                pool.AbilityResultPool.Add(arena.Pool[i]);
            }

            var wizardObject = new GameObject("Wizard");
            wizardObject.AddComponent<Rigidbody>();
            wizardObject.AddComponent<PhotonView>();
            wizardObject.transform.position = new Vector3(3, 0, -2);
            wizardObject.transform.rotation = Quaternion.Euler(0, 90, 0);
            arena.Wizard = wizardObject.AddComponent<Wizard>();
            arena.Wizard.PlayerNumber = 1;
            // Its own loop (movement, input, health) needs the whole player rig; only its spells
            // are used here.
            arena.Wizard.enabled = false;

            var popUps = new GameObject("AbilityPopUps");
            popUps.transform.SetParent(wizardObject.transform);
            arena.Wizard.abPopController = popUps.AddComponent<AbilityPopUpController>();
            var popUp = new GameObject("PopUp1").AddComponent<AbilityTweener>();
            popUp.transform.SetParent(popUps.transform);
            popUp.abilityImage = popUp.gameObject.AddComponent<Image>();
            arena.Wizard.abPopController.abilityTweeners.Add(popUp);

            var hud = new GameObject("PlayerUI1").AddComponent<AbilityBarHolder>();
            hud.AbilityBars = new[] { new GameObject("Bar1").AddComponent<Image>() };
            hud.AbilityPics = new[] { new GameObject("Pic1").AddComponent<Image>() };

            // The match's own loop runs the rounds; only its items, players and HUDs are used.
            var match = new GameObject("IngameMatch");
            match.AddComponent<PhotonView>();
            var ingameMatch = match.AddComponent<IngameMatch>();
            ingameMatch.enabled = false;
            ingameMatch.playerUI = new[] { hud.gameObject };

            // Switched off so that it does not spawn a wizard of its own.
            var player = new GameObject("Player1").AddComponent<PlayerPun>();
            player.enabled = false;
            player.playerNumber = 1;
            player.wizard = arena.Wizard;
            ingameMatch.players.Add(player);
        });

        IngameMatch.AllAvailableItems.Add(fireball);
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom("room");
        arena.Wizard.SetupPlayerUI(1);
        arena.Wizard.activeAbilities.Add(null);
        arena.Wizard.BindAbility(0, 0, false, new PhotonMessageInfo());
        arena.Spell = arena.Wizard.activeAbilities[0];
        return arena;
    }

    private static int Flying(Arena arena)
    {
        return arena.Pool.Count(p => p.gameObject.activeSelf);
    }

    [Fact]
    public void ASpellCannotFireAgainUntilItsCooldownHasRunDown()
    {
        Arena arena = Load();
        Assert.True(arena.Spell.ReadyToFire);

        arena.Spell.FireWithPower(Vector3.right, 1);
        Assert.Equal(1, Flying(arena));
        Assert.False(arena.Spell.ReadyToFire);
        arena.Spell.FireWithPower(Vector3.right, 1);
        Assert.Equal(1, Flying(arena));

        Engine.RunFor(0.9f);
        Assert.False(arena.Spell.ReadyToFire);
        arena.Spell.FireWithTarget(new Vector3(10, 0, -2));
        Assert.Equal(1, Flying(arena));

        Engine.RunFor(0.2f);
        Assert.True(arena.Spell.ReadyToFire);
        arena.Spell.FireWithPower(Vector3.right, 1);
        Assert.Equal(2, Flying(arena));
    }

    [Fact]
    public void AFiredSpellsProjectileStartsAtItsCasterAndKnowsThatCaster()
    {
        Arena arena = Load();
        Transform caster = arena.Wizard.transform;

        arena.Spell.FireWithPower(caster.forward, 0.5f);

        Projectile fired = arena.Pool.Single(p => p.gameObject.activeSelf);
        Vector3 start = caster.position + caster.rotation * SpawnOffset;
        Assert.True(Vector3.Distance(start, fired.transform.position) < 0.001f);
        Assert.Same(arena.Wizard, fired.Caster);
    }

    [Fact]
    public void TheBatTheShieldTheMineAndTheBalloonMeetTheSpellsAndTheWhaleDropsThroughItsSpawnEffect()
    {
        // Red has bought the bat, the shield, the mine and the balloon, blue the whale; they face
        // each other.
        Scene.Start(Scene.ToBattle);
        Wizard red = Scene.Player(1).wizard;
        Wizard blue = Scene.Player(2).wizard;
        string[] bought = { "Batter Swing", "Shield", "Magic Mine", "Balloon", "Whale" };
        for (int i = 0; i < bought.Length; i++)
        {
            (i < 4 ? red : blue).pw.RPC("BindAbility", PhotonTargets.All, GameScene.Items.FindIndex(item => item.ItemName == bought[i]), i % 4, false);
        }
        Scene.Run("mouse 820 705\naxis 1 LeftStickX -1\nwait 0.1\naxis 1 LeftStickX 0\nwait 0.3");
        System.Func<Wizard, float> health = wizard => (float)wizard.Get("curHealth");

        // Reflect: blue's fireball meets red's bat and flies back at blue.
        Scene.Run("down 1 Ability2\nwait 0.3\nup 1 Ability2\ndown 0 Ability1\nwait 0.05\nup 0 Ability1\nwait 1");
        Assert.Equal(100, health(red));
        Assert.True(health(blue) < 100);

        // Shield: a fireball's damage goes off the shield, not red; the third one breaks it.
        Scene.Run("down 0 Ability2\nwait 0.3\nup 0 Ability2\ndown 1 Ability3\nwait 0.3\nup 1 Ability3\nwait 0.6");
        Shield shield = Object.FindObjectOfType<Shield>();
        Assert.Equal(20 - 8, shield.health);
        Scene.Run("down 1 Ability4\nwait 0.3\nup 1 Ability4\nwait 0.6\ndown 1 Ability2\nwait 0.3\nup 1 Ability2\nwait 0.6");
        Assert.False(shield.gameObject.activeSelf);
        Assert.Equal(100, health(red));

        // Mine: blue's fireball blows one, and blue walking onto the next blows that.
        Scene.Run("down 0 Ability3\nwait 0.3\nup 0 Ability3\nwait 0.1");
        MagicMine mine = Object.FindObjectOfType<MagicMine>();
        Scene.Run("down 1 Ability3\nwait 0.3\nup 1 Ability3\nwait 0.6");
        Assert.False(mine.gameObject.activeSelf);
        Scene.Run("wait 3.5\ndown 0 Ability3\nwait 0.3\nup 0 Ability3\nwait 0.1");
        float before = health(blue);
        Scene.Run("axis 1 LeftStickX -1\nwait 2\naxis 1 LeftStickX 0\nwait 0.5");
        Assert.False(mine.gameObject.activeSelf);
        Assert.True(health(blue) < before);

        // Balloon and whale: red floats up and cannot swing; blue's whale leaves its portal high
        // over the aimed spot, by red, lands there, and the hit pops the balloon.
        Scene.Run("down 0 Ability4\nwait 0.2\nup 0 Ability4\nwait 0.1\ndown 0 Ability1\nwait 0.2\nup 0 Ability1\nwait 0.1");
        Assert.True(red.CanFly && red.transform.position.y > 1);
        Assert.Null(Object.FindObjectOfType<BatterSwing>());
        before = health(red);
        Scene.Run("down 1 Ability1\nwait 0.1\nup 1 Ability1\nwait 0.05");
        var aimed = (Vector3)Object.FindObjectOfType<SpawnEffect>().Get("target");
        Transform whale = Object.FindObjectsOfType<Projectile>().Single(p => p.name == "Whale(Clone)").transform;
        Assert.True(whale.position.y > 15);
        Scene.Run("wait 1");
        Assert.True(whale.position.y < 1 && new Vector2(whale.position.x - aimed.x, whale.position.z - aimed.z).magnitude < 0.01f);
        Assert.False(red.CanFly);
        Assert.True(health(red) < before);
    }
}
