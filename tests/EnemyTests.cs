/*
 * Builds enemies, spawners and a boss in the starting room and lets frames run to check their
 * behaviour. The cases cover walkers turning at a wall or a floor's end but not at a trigger zone,
 * shooters and turrets firing at the player, spikes rising under it, a practice target respawning,
 * and a boss whose phases follow its generators. Box places each object, Enemy adds a body and,
 * where needed, the Enemy base, and Shot makes projectile prefabs. Clones finds spawned copies by
 * their "(Clone)" name so that their velocities and counts can be read back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : TestWorld
{
    static readonly int Ground = LayerMask.NameToLayer("Ground"), Obstacle = LayerMask.NameToLayer("Obstacle");

    /// <summary>An object in the starting room, with a box collider unless its size is 0.</summary>
    static GameObject Box(string name, float x, float y, float w = 1, float h = 1, int layer = 0, bool trigger = false)
    {
        // Objects are children of Rooms/Start; a width of 0 gives a holder with no collider.
        GameObject go = Host.Child(name, GameObject.Find("Rooms/Start"));
        (go.layer, go.transform.position) = (layer, new Vector3(x, y, 0));
        if (w > 0)
        {
            var box = go.AddComponent<BoxCollider2D>();
            (box.size, box.isTrigger) = (new Vector2(w, h), trigger);
        }
        return go;
    }

    static T Enemy<T>(float x, float y) where T : Component
    {
        GameObject go = Box(typeof(T).Name, x, y);
        go.AddComponent<Rigidbody2D>();
        // Types that already derive from Enemy are not given a second Enemy component.
        if (!typeof(Enemy).IsAssignableFrom(typeof(T))) go.AddComponent<Enemy>();
        return go.AddComponent<T>();
    }

    static GameObject Shot(string name)
    {
        GameObject prefab = Engine.Prefab(name);
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<BoxCollider2D>().isTrigger = true;
        return prefab;
    }

    /// <summary>
    /// Only objects with a Rigidbody2D are searched, which every Shot and Enemy made here has.
    /// </summary>
    static GameObject[] Clones(string name) => Object.FindObjectsOfType<Rigidbody2D>().Select(r => r.gameObject).Where(g => g.name == name + "(Clone)").ToArray();
    static Vector2 V(GameObject go) => go.GetComponent<Rigidbody2D>().velocity;
    /// <summary>
    /// X speeds are rounded to one decimal and sorted, so a spread compares as a fixed list.
    /// </summary>
    static float[] SpeedsX(string name) => Clones(name).Select(c => Mathf.Round(V(c).x * 10) / 10).OrderBy(x => x).ToArray();
    static void Near(Vector2 expected, Vector2 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{expected} != {actual}");

    [Fact]
    public void Walkers_StartAsSet_TurnAtWallAndPit_NotAtATriggerZone_FlailSpins()
    {
        StartRun();
        // Floors are on Ground and walls on Obstacle; the mask holds both bits.
        int mask = (1 << Ground) | (1 << Obstacle);
        FlailKnight knight = null;
        Engine.Build(() =>
        {
            Box("Zone", 5, -6, 10, 12, 0, true);  // a trigger zone over the lanes, as a detection box's
            // Lanes at y -2, -5 and -8, each with a floor from x 0.5 to 8 under it and a wall from
            // x 0.5 to 1.5 beside it.
            for (int y = -2; y > -9; y -= 3)
            {
                Box("Floor", 4.25f, y - 1, 7.5f, 1, Ground);  // a pit past x 8
                Box("Wall", 1, y, 1, 1, Obstacle);
            }
            var koopa = Enemy<MarioKoopa>(5, -2);
            (koopa.startsMovingRight, koopa.obstacleLayer) = (true, mask);
            knight = Enemy<FlailKnight>(5, -5);
            (knight.startsMovingRight, knight.obstacleLayer, knight.flailPrefab) = (true, mask, Engine.Prefab("Ball"));
            // At rotationSpeed 90, the ball turns 45° from its 90° start in 0.5 s; at distance 3,
            // that is 3 × sin 45° ≈ 2.1213 on each axis.
            knight.flails.Add(new Flail { startingAngle = 90, rotationSpeed = new Vector3(90, 90, 0) });
            var skeleton = Enemy<WeirdSkeleton>(5, -8);
            (skeleton.obstacleLayer, skeleton.maxRange) = (mask, 0);
        });
        Rigidbody2D[] walkers = Object.FindObjectsOfType<Enemy>().Select(e => e.GetComponent<Rigidbody2D>()).ToArray();

        Seconds(0.5f);  // turned where the floor ends (x 7.25)
        Assert.All(walkers, w => Assert.True(w.velocity.x < 0 && w.position.x > 6.8f, w.name));
        Near(new Vector2(2.1213f, 2.1213f), knight.flails[0].flailObject.transform.position - knight.transform.position);  // 45 degrees clockwise from up, 3 away
        Seconds(1);  // then at the wall (2.75)
        Assert.All(walkers, w => Assert.True(w.velocity.x > 0 && w.position.x < 4, w.name));
    }

    [Fact]
    public void Shooters_AimAtThePlayer_TurretsChargeAndSpread_ShotsDie_BirdRisesThenChases()
    {
        StartRun();  // the player stands at (12, -8)
        TurretController single = null, spread = null;
        StupidBird bird = null;
        Material on = new Material(Shader.Find("On")), off = new Material(Shader.Find("Off"));
        Engine.Build(() =>
        {
            // The skeleton stands 6 left of the player without walking; its bone leaves at forward
            // 5 and up 3, towards the player.
            var skeleton = Enemy<WeirdSkeleton>(6, -8);
            (skeleton.moveSpeed, skeleton.fireCooldown, skeleton.bonePrefab) = (0, 1, Shot("Bone"));
            (skeleton.forwardFireForce, skeleton.upwardsFireForce, skeleton.projectileSpawnOffset) = (5, 3, new Vector2(0.5f, 0.5f));
            var three = Enemy<ThreeWay>(4, -11);
            (three.moveSpeed, three.fireCooldown, three.fireForce, three.bonePrefab) = (0, 1, 4, Shot("ThreeBone"));
            for (int angle = -45; angle <= 45; angle += 45)
            {
                three.canons.Add(Host.Child("Canon", three.gameObject));
                three.canons.Last().transform.rotation = Quaternion.Euler(0, 0, angle);
            }
            // Each turret gets its own shot prefab named after its x, so 18Shot and 12Shot are
            // counted apart.
            TurretController Turret(float x, float y)
            {
                var t = Enemy<TurretController>(x, y);
                (t.model, t.core) = (t.transform, t.gameObject.AddComponent<MeshRenderer>());
                (t.active, t.inactive, t.maxEmissive, t.emissiveColor) = (on, off, 1, new Color(1, 0, 0));
                (t.fireCooldown, t.projectileSpeed, t.projectileSpawnDistance, t.turretProjectilePrefab) = (1, 6, 1, Shot(x + "Shot"));
                return t;
            }
            single = Turret(18, -8);
            // Spread stands 6 straight above the player and fires three shots over 90°, so the
            // outer ones lean 45° off straight down: ±6 × sin 45° ≈ ±4.2 in x.
            spread = Turret(12, -2);
            (spread.shotgunNumber, spread.shotgunAngle) = (3, 90);
            bird = Enemy<StupidBird>(4, -10);
            (bird.riseOffset, bird.riseSpeed, bird.moveSpeed, bird.movementDamping) = (2, 12, 30, 0.95f);
            // The zone around the player activates the two turrets and the bird; the skeleton,
            // ThreeWay and the canon are not in its list.
            Box("Zone", 12, -8, 4, 4, 0, true).AddComponent<DetectionBox>().enemiesToActivate = new[] { single, spread, (Enemy)bird }.ToList();

            // Bones die of age after 0.5 s; balls leave the canon at (1, -5) at speed 10 and meet
            // the ground wall at x 5 well within 0.5 s.
            skeleton.bonePrefab.AddComponent<ProjectileController>().lifeTime = 0.5f;
            var gun = Box("Canon", 1, -5, 0).AddComponent<Canon>();
            (gun.projectile, gun.moveSpeed, gun.cadence) = (Shot("Ball"), 10, 0.5f);
            gun.projectile.AddComponent<ProjectileController>();
            Box("Wall", 5, -5, 1, 1, Ground);
        });

        Engine.Frames(2);
        GameObject bone = Assert.Single(Clones("Bone"));
        Near(new Vector2(5, 3), V(bone));
        // The lone turret at (18, -8) shoots straight left at its projectileSpeed of 6.
        Near(new Vector2(-6, 0), V(Assert.Single(Clones("18Shot"))));
        Assert.Equal(new[] { -4.2f, 0, 4.2f }, SpeedsX("12Shot"));
        GameObject ball = Assert.Single(Clones("Ball"));
        Near(new Vector2(10, 0), V(ball));

        Seconds(0.5f);
        float glow = on.GetColor("_EmissionColor").r;
        Assert.True(bone == null && ball == null);  // gone of age, and at the ground wall
        Assert.Equal(2, bird.phase);
        Assert.InRange(bird.transform.position.y, -6.5f, -5.5f);  // risen to 2 above the player
        // At 0.9 s the emission has grown while the lone turret still has one shot out; its second
        // shot comes by 1.1 s, past the 1 s fireCooldown.
        Seconds(0.4f);
        Assert.True(on.GetColor("_EmissionColor").r > glow);  // charging
        Assert.Single(Clones("18Shot"));
        Seconds(0.2f);
        Assert.Equal(2, Clones("18Shot").Length);
        Near((Player.transform.position - bird.transform.position).normalized, V(bird.gameObject).normalized);

        // ThreeWay's bones at force 4: the 0° canon gives x 0, and the ±45° ones give ±4 × sin 45°
        // ≈ ±2.83, rounded to ±2.8.
        Assert.Equal(new[] { -2.8f, 0, 2.8f }, SpeedsX("ThreeBone"));

        Player.transform.position += new Vector3(0, 4, 0);  // out of the turrets' zone
        Seconds(2);
        // Out of the zone, the turret core is back on the inactive material and no new 18Shot
        // appears.
        Assert.Same(off, spread.core.material);
        Assert.Equal(2, Clones("18Shot").Length);
    }

    [Fact]
    public void Spikes_SpreadAndPopUnderThePlayer_TargetPracticeRespawns()
    {
        StartRun();
        Material plain = new Material(Shader.Find("Plain")), red = new Material(Shader.Find("Red"));
        GameObject prefab = Shot("Spike"), target = Shot("Target");
        // A trigger delay of 0.2 s, a pop-out of 0.1 s, a withdraw delay of 0.5 s and a withdraw
        // of 0.1 s add up to 0.9 s, so the spike is up at 0.4 s and back down by 1.0 s.
        var spike = prefab.AddComponent<SpikeController>();
        (spike.spike, spike.spikeModel) = (Host.Child("Blade", prefab).transform, Host.Child("Model", prefab).AddComponent<MeshRenderer>());
        (spike.spikeModel.material, spike.newMaterial) = (plain, red);
        (spike.timeBeforeTrigger, spike.timeBeforeWithdraw, spike.popoutTime, spike.withdrawTime) = (0.2f, 0.5f, 0.1f, 0.1f);
        var rows = new SpikeSpawner[2];
        Engine.Build(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                // Row 0 is centred on the player's x 12 at y -8.5 with x scale 3; row 1 is centred
                // on x 4 at y -2.5 with x scale 4.
                rows[i] = Box("Row", 12 - 8 * i, -8.5f + 6 * i, 0).AddComponent<SpikeSpawner>();
                (rows[i].transform.localScale, rows[i].spikePrefab) = (new Vector3(3 + i, 1, 1), prefab);
            }
            // The practice target reappears 1 s after it is destroyed, between the checks at 0.9 s
            // and 1.1 s.
            var practice = Box("Practice", 0, 0, 0).AddComponent<TargetPratice>();
            (practice.MyTargetPratice, practice.SpawnCooldown) = (target, 1);
        });
        SpikeController[] Spikes(int i) => rows[i].GetComponentsInChildren<SpikeController>().OrderBy(c => c.transform.position.x).ToArray();

        Engine.Frame();
        // One spike per unit of x scale, centred on the row's x.
        Assert.Equal(new[] { 11f, 12f, 13f }, Spikes(0).Select(s => s.transform.position.x));
        Assert.Equal(new[] { 2.5f, 3.5f, 4.5f, 5.5f }, Spikes(1).Select(s => s.transform.position.x));

        Seconds(0.4f);
        // Only the spike under the player has risen, by one unit to -7.5, and turned red.
        Assert.Equal(new[] { -8.5f, -7.5f, -8.5f }, Spikes(0).Select(s => Mathf.Round(s.spike.position.y * 10) / 10));
        Assert.Same(red, Spikes(0)[1].spikeModel.material);
        Seconds(0.6f);
        Assert.Equal(-8.5f, Spikes(0)[1].spike.position.y, 3);
        Assert.Same(plain, Spikes(0)[1].spikeModel.material);
        Spikes(0)[1].timeBeforeTrigger = 0;  // no delay: it pops out again as soon as it is back
        Seconds(0.8f);
        Assert.Same(red, Spikes(0)[1].spikeModel.material);

        Object.Destroy(Assert.Single(Clones("Target")));
        Seconds(0.9f);
        Assert.Empty(Clones("Target"));
        Seconds(0.2f);
        Assert.Single(Clones("Target"));
    }

    [Fact]
    public void Boss_PhaseAdvancesWhenAllItsGeneratorsDie_HomingWave_DeathIsAVictory()
    {
        StartRun();
        BossMaster boss = null;
        var gens = new Generator[3];
        GameObject sword = null;
        Engine.Build(() =>
        {
            // Generators sit at x 2, 5 and 8; phase 1 needs gens 0 and 1, and phase 2 needs gen 2.
            boss = Box("Boss", 5, -1, 0).AddComponent<BossMaster>();
            boss.gameObject.AddComponent<Animator>();
            for (int i = 0; i < 3; i++)
            {
                GameObject gen = Box("Generator", 2 + 3 * i, -3, 1, 1, 0, true);
                gen.AddComponent<Animator>();
                gen.AddComponent<GeneratorHurtbox>()._generator = gens[i] = gen.AddComponent<Generator>();
            }
            boss.myGenerators = new[] { new BossMaster.GenStruct { myGens = new[] { gens[0], gens[1] } }, new BossMaster.GenStruct { myGens = new[] { gens[2] } } };
            (boss.phase, boss.homingStartPoint, boss.homingProjectile, boss.waveNumber, boss.arcMaxDegree) = (1, boss.transform, Shot("Missile"), 3, 90);
            // Each missile rises at 6, slows by 12 per second from 0.25 s and so stops at 0.75 s,
            // pauses 0.5 s to turn towards the player, then rushes at up to 10.
            var missile = boss.homingProjectile.AddComponent<HomingMissile>();
            (missile.raisingSpeed, missile.deccelerationStartTime, missile.raisingDecceleration) = (6, 0.25f, 12);
            (missile.pauseTime, missile.turnSpeed, missile.rushAcceleration, missile.rushMaxSpeed) = (0.5f, 720, 40, 10);
            Box("Floor", 5, -6, 8, 1, Ground);
            // The arena trigger below the boss sets Activation when the player stands in it.
            Box("Arena", 5, -8, 2, 4, 0, true).AddComponent<BossActivationTrigger>()._master = boss;
            // A player-tagged damage hitbox kept away from the generators until Hit moves it onto
            // one.
            sword = Box("Sword", 20, -2, 1, 1, LayerMask.NameToLayer("HitBox"), true);
            sword.tag = "Player";
            sword.AddComponent<PlayerHitbox>().HitboxProperty.HitboxType = HitboxFlag.DAMAGE;
        });
        var animator = boss.GetComponent<Animator>();
        void Hit(Generator gen)
        {
            sword.transform.position = gen.transform.position;
            Engine.Frames(2);
        }

        Player.transform.position = new Vector3(5, -8, 0);
        Engine.Frames(2);
        Assert.True(animator.GetBool("Activation"));

        // Wakes the phase 1 pair; gen 2 stays dormant, so hitting it changes nothing yet.
        boss.ActivateNextGenerator();  // as the animator's phase state does
        Hit(gens[0]);
        Hit(gens[2]);  // dormant
        Assert.Equal(1, animator.GetInteger("Phase"));  // one of its generators stands
        Hit(gens[1]);
        Assert.Equal(2, animator.GetInteger("Phase"));
        boss.ActivateNextGenerator();
        Hit(gens[2]);
        Assert.True(animator.GetBool("Death"));

        boss.HomingWave();
        Engine.Frame();
        GameObject[] missiles = Clones("Missile");
        // Three missiles over the 90° arc, facing 90°, 135° and 180°: up, up-left and left.
        Assert.Equal(new[] { 90f, 135f, 180f }, missiles.Select(m => Mathf.Round(m.transform.eulerAngles.z)).OrderBy(z => z));
        Assert.All(missiles, m => Near(m.transform.right * 6, V(m)));  // rising along its facing
        // Stopped by 0.95 s: 0.25 s at speed 6, then 6 / 12 = 0.5 s of slowing.
        Seconds(0.95f);
        Assert.All(missiles, m => Assert.Equal(Vector2.zero, V(m)));
        Seconds(0.2f);  // paused, turned to the player
        Assert.All(missiles, m => Near((Player.transform.position - m.transform.position).normalized, m.transform.right));
        Seconds(1.3f);
        Assert.All(missiles, m => Assert.True(m == null));  // rushed at the player into the floor

        // Boss death sets the menu state to VICTORY; a few frames later, the main menu shows its
        // Victory panel.
        boss.BossDeath();
        Assert.Equal(StartMainState.VICTORY, Game.menuState);
        Engine.Frames(5);
        Assert.True(Object.FindObjectOfType<MainMenuUI>().Victory.activeSelf);
    }
}
