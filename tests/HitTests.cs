/*
 * Checks how player hitboxes act on enemies and generators: damage with an invincibility window,
 * attract, drag, knockback and freeze forces, per-room enemy counts that lead to the room-cleared
 * event, stomping from above, and a generator that counts a damaging hit once it is active. The
 * Kit helpers build trigger objects on named layers and tags, spawn enemies under the controller
 * of a chosen room, and record event payloads in lists. Hits are produced by moving a trigger away
 * and back, so physics sees a new entry each time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static EventName;

/// <summary>Builders shared by the hit and attack tests.</summary>
static class Kit
{
	/// <summary>
	/// Parking spot far from the positions these tests use, so a trigger placed here overlaps
	/// nothing they build.
	/// </summary>
	public static readonly Vector3 Away = new Vector3(-100, -100, 0);

	/// <summary>
	/// Creates a named object on the given layer and tag; with box &gt; 0 it gets a trigger
	/// BoxCollider2D and is scaled by box, which sets the size of the unit collider, otherwise the
	/// scale stays 1.
	/// </summary>
	public static GameObject Obj(string name, Vector3 pos, Transform parent = null, string layer = "Default", string tag = "Untagged", float box = 0)
	{
		var go = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
		// With worldPositionStays false and the position set afterwards, pos is a world position
		// whatever the parent.
		go.transform.SetParent(parent, false);
		go.transform.position = pos;
		if (box > 0)
			go.AddComponent<BoxCollider2D>().isTrigger = true;
		go.transform.localScale = Vector3.one * (box > 0 ? box : 1);
		return go;
	}

	/// <summary>
	/// Hitbox on the HitBox layer tagged Player, dealing 1 damage as a primary spear attack; tests
	/// change its type and forces afterwards.
	/// </summary>
	public static PlayerHitbox Hitbox(Vector3 pos, HitboxFlag type, float box = 1, Transform parent = null)
	{
		var hitbox = Obj("Hitbox", pos, parent, "HitBox", "Player", box).AddComponent<PlayerHitbox>();
		hitbox.HitboxProperty = new HitboxStruct { HitboxType = type, DamageValue = 1, MyWeapon = WeaponsName.Spear, MyAttack = AttackFlag.PRIMARY };
		return hitbox;
	}

	public static Enemy Enemy(Vector3 pos, float hp, MapRoom room = null)
	{
		// Without a room the enemy joins the player's current room; First throws if no
		// RootLevelController holds that room.
		room = room ?? GameManager.Instance.levelManager.actualPlayerRoom;
		GameObject go = Obj("Enemy", pos, Object.FindObjectsOfType<RootLevelController>().First(r => r.thisRoom == room).transform);
		go.AddComponent<Rigidbody2D>();
		var enemy = go.AddComponent<Enemy>();
		enemy.maxHP = hp;
		// With 0.5 s of invincibility, a second hit straight after the first is ignored, and
		// waiting 0.6 s lets the next one through.
		enemy.invincibilityCooldown = 0.5f;
		// Hurtbox child on the HurtBox layer, linked back to its enemy so that hits on it reach
		// the enemy.
		Obj("Hurtbox", pos, go.transform, "HurtBox", "Enemy", 1).AddComponent<EnemyHurtbox>().enemy = enemy;
		return enemy;
	}

	/// <summary>Moves a trigger away for a physics step, then onto the target.</summary>
	public static void Hit(Component mover, Component target)
	{
		// Two frames at Away end any current overlap, so the next placement counts as a new
		// trigger entry rather than a continuing one.
		mover.transform.position = Away;
		Engine.Frames(2);
		mover.transform.position = target.transform.position;
		Engine.Frames(2);
	}

	public static List<object[]> Listen(EventName e)
	{
		var heard = new List<object[]>();
		// Each raised event's parameter array is appended in order, so tests can count calls and
		// read fields by index.
		EventManager.StartListening(e, p => heard.Add(p));
		return heard;
	}
}

public class HitTests : TestWorld
{
	static readonly Vector3 Beside = new Vector3(16, -8, 0);
	/// <summary>
	/// Reads the enemy's non-public actualHP field through the base class's Field helper.
	/// </summary>
	static float HP(Enemy enemy) => Field<float>(enemy, "actualHP");

	[Fact]
	public void Hitbox_DamagesOutsideInvincibilityThenKillsAndClearsTheRoom()
	{
		StartRun();
		var occupied = Kit.Listen(EVENT_GAME_ROOM_OCCUPIED);
		var died = Kit.Listen(EVENT_MONSTER_DIED);
		var cleared = Kit.Listen(EVENT_GAME_ROOM_CLEARED);
		Enemy enemy = Kit.Enemy(Beside, 2);
		var room = enemy.GetComponentInParent<RootLevelController>();
		PlayerHitbox sword = Kit.Hitbox(Kit.Away, HitboxFlag.DAMAGE);
		Engine.Frame();
		// Spawning the enemy marks the room occupied once and counts one enemy in it.
		Assert.Single(occupied);
		Assert.Equal(1, room.enemyCount);

		// Two hits in a row: the first takes HP from 2 to 1, and the second falls inside the 0.5 s
		// invincibility.
		Kit.Hit(sword, enemy);
		Kit.Hit(sword, enemy);
		Assert.Equal(1f, HP(enemy));
		Seconds(0.6f);
		Kit.Hit(sword, enemy);
		// After the window a third hit takes HP to 0, and Unity's == now reports the destroyed
		// enemy as null.
		Assert.True(enemy == null);
		// The death payload carries the object, enemy ID, weapon and attack; Kit.Enemy sets no ID,
		// so ENEMY_KOOPA is what the enemy holds.
		Assert.Equal(new object[] { enemy.gameObject, EnemyID.ENEMY_KOOPA, WeaponsName.Spear, AttackFlag.PRIMARY }, died.Single());
		Assert.Same(Game.levelManager.actualPlayerRoom, cleared.Single()[1]);
		Assert.Equal(0, room.enemyCount);
		Assert.Contains(Game.soundManager.FXSource.Played, c => c.name == "EnemyHit");
	}

	[Fact]
	public void Hurtbox_AppliesAttractDragKnockbackFreezeWithoutDamage()
	{
		StartRun();
		Enemy enemy = Kit.Enemy(Beside, 1);
		PlayerHitbox hitbox = Kit.Hitbox(Beside + Vector3.right, HitboxFlag.ATTRACT, box: 4);
		// All three forces are 1; the 4-unit box one unit right of the enemy overlaps it.
		hitbox.HitboxProperty.AttractForce = hitbox.HitboxProperty.DragForce = hitbox.HitboxProperty.KnockbackForce = 1;
		hitbox.HitboxProperty.KnockbackDirection = Vector2.right;
		// Horizontal shift of the enemy over six frames; its sign shows which way the force acted.
		float Moved()
		{
			float x = enemy.transform.position.x;
			Engine.Frames(6);
			return enemy.transform.position.x - x;
		}

		// Expected signs: attract moves the enemy toward -x and drag toward +x.
		Assert.True(Moved() < 0);
		hitbox.HitboxProperty.HitboxType = HitboxFlag.DRAG;
		Assert.True(Moved() > 0);
		hitbox.HitboxProperty.HitboxType = HitboxFlag.KNOCKBACK;
		// Turning the hitbox 180 degrees about y flips its +x knockback direction, so the enemy is
		// pushed toward -x.
		hitbox.transform.rotation = Quaternion.Euler(0, 180, 0);
		Assert.True(Moved() < 0);

		hitbox.HitboxProperty.HitboxType = HitboxFlag.FREEZE;
		// Freeze adds the enemy to the player's frozen list, the unfreeze event with no sender
		// releases it, and HP stays 1 because freezing deals no damage.
		Kit.Hit(hitbox, enemy);
		Assert.True(enemy.isFrozen);
		Assert.Contains(enemy, Player.GetComponent<PlayerGlobal>().FrozenEnemy);
		EventManager.TriggerEvent(EVENT_MONSTER_UNFREEZE, null);
		Assert.False(enemy.isFrozen);
		Assert.Equal(1f, HP(enemy));
	}

	[Fact]
	public void EnemyDeaths_CountEachRoomsEnemiesButNotProjectiles()
	{
		StartRun();
		var occupied = Kit.Listen(EVENT_GAME_ROOM_OCCUPIED);
		var died = Kit.Listen(EVENT_MONSTER_DIED);
		var shot = Kit.Listen(EVENT_PROJECTILE_DESTROYED);
		var taken = Kit.Listen(EVENT_QUEST_DESTROYABLE_TAKEN);
		var cleared = Kit.Listen(EVENT_GAME_ROOM_CLEARED);
		MapRoom east = Host.Layout.sceneNodes[1];
		// Three enemies in the player's room and one in the east room; crate is made a destroyable
		// and bone a projectile.
		Enemy koopa = Kit.Enemy(Beside, 1), crate = Kit.Enemy(Beside, 1), bone = Kit.Enemy(Beside, 1), far = Kit.Enemy(new Vector3(30, -8, 0), 1, east);
		crate.enemyID = EnemyID.ENEMY_DESTROYABLE;
		bone.isProjectile = true;
		Engine.Frame();
		// Only koopa and crate count, since the projectile is left out of the room's enemyCount.
		Assert.Equal(2, koopa.GetComponentInParent<RootLevelController>().enemyCount);
		// Deals 1 damage straight through TakeDamage, without any hitbox collision.
		void Kill(Enemy e) => e.TakeDamage(1, WeaponsName.Sword, AttackFlag.PRIMARY);

		Kill(bone);
		Kill(koopa);
		Kill(koopa);  // a second hitbox in the same frame
		// bone raises only the projectile event and koopa dies once despite the double kill, so
		// the room, still holding crate, is not cleared.
		Assert.Single(shot);
		Assert.Single(died);
		Assert.Empty(cleared);
		// The destroyable raises the quest event and, as the room's last counted enemy, clears the
		// player's room.
		Kill(crate);
		Assert.Single(taken);
		Assert.Same(Game.levelManager.actualPlayerRoom, cleared.Single()[1]);
		Kill(far);
		Assert.Same(east, cleared.Last()[1]);
		Assert.Single(occupied);
	}

	[Fact]
	public void MarioHitbox_StompsOnlyAnEnemyBelowWhileNotRising()
	{
		StartRun();
		// The stomp bounce is expected to set the player's vertical speed to exactly this value.
		Host.Balance.marioJumpForce = 12;
		var body = Player.GetComponent<Rigidbody2D>();
		Player.GetComponent<PlayerGlobal>().superMarioHitbox.SetActive(true);
		Enemy enemy = Kit.Enemy(Kit.Away, 3);
		// Parks the enemy away, sets the player's vertical speed, then places the enemy dy above
		// the player for two frames.
		void Touch(float dy, float vy)
		{
			enemy.transform.position = Kit.Away;
			Engine.Frames(2);
			body.velocity = new Vector2(0, vy);
			enemy.transform.position = Player.transform.position + new Vector3(0, dy, 0);
			Engine.Frames(2);
		}

		// Below but rising (vy 1) and above while still (dy 1) both leave HP at 3; below while
		// still takes one point and bounces the player.
		Touch(-1, 1);
		Touch(1, 0);
		Assert.Equal(3f, HP(enemy));
		Touch(-1, 0);
		Assert.Equal(2f, HP(enemy));
		Assert.Equal(12f, body.velocity.y);
	}

	[Fact]
	public void GeneratorHurtbox_DestroysAnActiveGeneratorOnce()
	{
		StartRun();
		var hits = Kit.Listen(EVENT_BOSS_HIT);
		GameObject core = Kit.Obj("Generator", Beside);
		var animator = core.AddComponent<Animator>();
		var generator = core.AddComponent<Generator>();
		// The generator's hurtbox sits on the HurtBox layer with the default tag and is linked to
		// the generator.
		Kit.Obj("Hurtbox", Beside, core.transform, "HurtBox", box: 1).AddComponent<GeneratorHurtbox>()._generator = generator;
		PlayerHitbox hitbox = Kit.Hitbox(Kit.Away, HitboxFlag.DAMAGE);
		Engine.Frame();

		// A damaging hit before ActivateMe is expected to raise no boss-hit event.
		Kit.Hit(hitbox, core.transform);
		generator.ActivateMe();
		Assert.True(animator.GetBool("Activated"));
		// On the active generator, knockback alone does not count either.
		hitbox.HitboxProperty.HitboxType = HitboxFlag.KNOCKBACK;
		Kit.Hit(hitbox, core.transform);
		Assert.Empty(hits);

		// A flag mix that includes DAMAGE counts once; a second ActivateMe after that leaves it
		// inactive and partAlive false.
		hitbox.HitboxProperty.HitboxType = HitboxFlag.DAMAGE | HitboxFlag.FREEZE;
		Kit.Hit(hitbox, core.transform);
		Assert.Single(hits);
		generator.ActivateMe();
		Assert.False(animator.GetBool("Activated") || generator.partAlive);
	}
}
