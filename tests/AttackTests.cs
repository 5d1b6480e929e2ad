/*
 * Drives the player's animator states in a running game by calling their enter, update and exit
 * hooks by hand, then checks what each leaves behind. The checks cover animator parameters, hitbox
 * attack flags, spawned projectiles, bombs and boomerangs with their velocities, player movement,
 * effects, sounds and gamepad rumble. States and balances are made with New and filled through a
 * callback. Ticker keeps one state updating every frame while Seconds or Engine.Frame let time
 * pass.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using XInputDotNetPure;
using static EventName;

/// <summary>Updates a state inside each frame, as the animator would.</summary>
class Ticker : MonoBehaviour
{
	public StateMachineBehaviour state;
	void Update() => state.OnStateUpdate(GetComponent<Animator>(), default, 0);
}

public class AttackTests : TestWorld
{
	static Animator A => Player.GetComponent<Animator>();
	static PlayerGlobal G => Player.GetComponent<PlayerGlobal>();
	static Rigidbody2D Body => Player.GetComponent<Rigidbody2D>();
	static Vector3 P => Player.transform.position;

	static T New<T>(System.Action<T> set = null) where T : ScriptableObject
	{
		var t = ScriptableObject.CreateInstance<T>();
		set?.Invoke(t);
		return t;
	}

	static GameObject Prefab(string name, params System.Type[] components)
	{
		GameObject go = Engine.Prefab(name);
		foreach (var type in components) go.AddComponent(type);
		return go;
	}

	static Vector2 V(Component c) => c.GetComponent<Rigidbody2D>().velocity;
	static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.05f, $"{expected} != {actual}");
	/// <summary>
	/// Reuses one Ticker on the player, so from then on only the most recently passed state is
	/// updated each frame.
	/// </summary>
	static void Tick(StateMachineBehaviour state) => (Player.GetComponent<Ticker>() ?? Player.AddComponent<Ticker>()).state = state;
	static void In(StateMachineBehaviour state) => Enter(state, A);
	static void Out(StateMachineBehaviour state) => Exit(state, A);
	static void Run(StateMachineBehaviour state)
	{
		In(state);
		Tick(state, A);
		Out(state);
	}

	[Fact]
	public void Attack_SetsItsHitboxReloadsAfterTheIdleAndOpensACombo()
	{
		StartRun();
		Host.Balance.AttacksReloadTime = 0.5f;
		Host.Balance.ComboTime = 0.3f;
		PlayerHitbox blade = G.Hitboxes[0];
		var hitbox = New<HitboxState>();

		Press("X Attack");
		In(New<AttackState>(s => s.canCombo = true));
		In(hitbox);
		In(New<AirAttackState>());
		Assert.True(A.GetBool("Attacking") && A.GetBool("SetCombo") && !A.GetBool("XAttackInput"));
		Assert.Equal(AttackFlag.PRIMARY, blade.HitboxProperty.MyAttack);
		var reload = New<GroundCheck>();
		In(New<AttackIdleState>());
		In(reload);
		Tick(reload, A);
		// XReload is 3 during the reload and back to 0 at 0.6 s, after the 0.5 s AttacksReloadTime
		// has passed.
		Assert.Equal(3, A.GetInteger("XReload"));
		Seconds(0.6f);
		Tick(reload, A);
		Assert.Equal(0, A.GetInteger("XReload"));

		// Entering sets Combo and plays the combo sound; at 0.4 s, past the 0.3 s ComboTime, an
		// update and the exit clear both.
		var combo = New<ComboState>();
		In(combo);
		Assert.True(A.GetBool("Combo") && Game.soundManager.ComboSource.isPlaying);
		Seconds(0.4f);
		Tick(combo, A);
		Out(combo);
		Assert.False(A.GetBool("Combo") || Game.soundManager.ComboSource.isPlaying);

		// An airborne combo Y attack: the started event fires once, the two Y attacks left drop to
		// 1, and the blade carries SECONDARY.
		var started = Kit.Listen(EVENT_WEAPON_COMBO_STARTED);
		A.SetBool("Grounded", false);
		A.SetInteger("YAttackNumber", 2);
		A.SetBool("YAttackInput", true);
		In(New<AttackState>(s => s.isCombo = true));
		In(hitbox);
		In(New<AirAttackState>());
		Assert.Single(started);
		Assert.Equal(1, A.GetInteger("YAttackNumber"));
		Assert.Equal(AttackFlag.SECONDARY, blade.HitboxProperty.MyAttack);

		// The enemy has 2 HP and stands at the same (3, 1) offset that the hitbox is placed at, so
		// one hit of 1 damage leaves 1 HP; at 0.3 s, past the 0.2 s hitboxDuration, the slash is
		// gone.
		GameObject slash = Kit.Hitbox(default, 0, parent: Engine.Prefab("Slash").transform).gameObject;
		slash.AddComponent<DestroyTimer>();
		Enemy enemy = Kit.Enemy(P + new Vector3(3, 1, 0), 2);
		In(New<CreateHitboxState>(s => { s.hitboxPrefab = slash; s.hitboxDuration = 0.2f; s.hitboxSize = Vector2.one; s.hitboxPositionFromPlayer = new Vector2(3, 1); s.generatedHitbox.HitboxType = HitboxFlag.DAMAGE; s.generatedHitbox.DamageValue = 1; }));
		Engine.Frames(2);
		Assert.Equal(1f, Field<float>(enemy, "actualHP"));
		Seconds(0.3f);
		Assert.Empty(Object.FindObjectsOfType<PlayerHitbox>());
	}

	[Fact]
	public void Projectiles_DieOnGroundOrComeBack_ReloadingTheirButton()
	{
		StartRun();
		// Turned 180° about Y, the player faces left, so the spawn point (2, 1) becomes (-2, 1)
		// and the movement (10, 0) becomes (-10, 0).
		Player.transform.rotation = Quaternion.Euler(0, 180, 0);
		GameObject shot = Prefab("Shot", typeof(Rigidbody2D), typeof(PlayerProjectile));
		shot.GetComponent<PlayerProjectile>().MyHitbox = Kit.Hitbox(default, 0, parent: shot.transform);
		Kit.Obj("Collision", default, shot.transform, box: 1).AddComponent<PlayerProjectileCollision>().master = shot;
		// A ground wall about 4 units left of the spawn point, which the shot at 10 per second
		// reaches within the 0.5 s waited below; BReload goes from 4 to 0 when the shot dies.
		Kit.Obj("Wall", P + new Vector3(-6, 1, 0), null, "Ground", box: 2);

		A.SetBool("BAttackInput", true);
		In(New<AttackState>(s => s.isProjectile = true));
		In(New<ProjectileState>(s => { s.Projectile = shot; s.SpawnPoint = new Vector2(2, 1); s.Size = 1; s.Movement = Vector2.right * 10; s.isBoomerang = true; }));
		var flying = Object.FindObjectOfType<PlayerProjectile>();
		Near(P + new Vector3(-2, 1, 0), flying.transform.position);
		Near(new Vector2(-10, 0), V(flying));
		Assert.Equal(4, A.GetInteger("BReload"));
		Seconds(0.5f);
		Assert.True(flying == null);
		Assert.Equal(0, A.GetInteger("BReload"));

		Player.transform.rotation = Quaternion.identity;
		GameObject rang = Prefab("Boomerang", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(PlayerBoomerang));
		rang.GetComponent<BoxCollider2D>().isTrigger = true;
		var boomerang = rang.GetComponent<PlayerBoomerang>();
		boomerang.myAnimator = rang.GetComponent<Animator>();
		boomerang.Model = rang.transform;
		boomerang.MyHitbox = Kit.Hitbox(default, 0, parent: rang.transform);
		A.SetBool("BAttackInput", false);
		var launch = New<BoomerangLaunchState>(s => { s.Boomerang = rang; s.MyBalance = New<BoomerangBalance>(b => { b.TravelTime = 1; b.TravelSpeed = 10; b.AccelerationRate = 20; }); });
		Run(launch);  // no attack input: a combo throw
		Assert.Equal(AttackFlag.COMBO, Object.FindObjectOfType<PlayerBoomerang>().MyHitbox.HitboxProperty.MyAttack);
		Object.Destroy(Object.FindObjectOfType<PlayerBoomerang>().gameObject);
		Engine.Frame();
		A.SetBool("YAttackInput", true);
		Run(launch);
		var thrown = Object.FindObjectOfType<PlayerBoomerang>();
		Assert.Equal(AttackFlag.SECONDARY, thrown.MyHitbox.HitboxProperty.MyAttack);
		Seconds(0.1f);
		// TriggerBoomerangState holds the boomerang in place and sets Sword on its animator; the
		// idle state then brings it back, leaving Ycooldown at (1, 1).
		In(New<TriggerBoomerangState>());
		Vector3 stopped = thrown.transform.position;
		Seconds(0.5f);
		Assert.True(stopped == thrown.transform.position && thrown.myAnimator.GetBool("Sword"));
		Enter(New<BoomerangIdleState>(), thrown.myAnimator);
		Seconds(1.5f);
		Assert.True(thrown == null);
		Assert.Equal(Vector2.one, G.Ycooldown);
	}

	[Fact]
	public void BombThrow_TakesTheLongestReachedPresetOrScalesTheHold()
	{
		StartRun();
		Player.GetComponent<PlayerInventory>().Inventory[0] = WeaponsName.Bomb;
		GameObject bomb = Prefab("Bomb", typeof(Rigidbody2D), typeof(PlayerBomb));
		var script = bomb.GetComponent<PlayerBomb>();
		script.MyModel = Kit.Obj("Model", default, bomb.transform);
		script.MyCollisionBox = Kit.Obj("CollisionBox", default, bomb.transform);
		script.MyCollisionBox.AddComponent<BoxCollider2D>();
		script.MyHitbox = Kit.Hitbox(default, 0, parent: bomb.transform);
		script.MyHitbox.gameObject.SetActive(false);
		// Every preset pushes along (3, 4), whose unit vector is (0.6, 0.8); they differ only in
		// the hold they need and in their force.
		NumericPush Push(float time, float force) => new NumericPush { TimeRequired = time, ImpulseVector = new Vector2(3, 4), ImpulseForce = force };
		var balance = New<BombBalance>(b => { b.BombCooldown = 0.5f; b.MyBombNumerics = new[] { Push(0, 5), Push(0.3f, 10), Push(0.6f, 20) }; });
		var state = New<BombLaunchState>(s => { s.Bomb = bomb; s.MyBalance = balance; });
		PlayerBomb Throw(float hold)
		{
			Engine.Hold("X Attack");
			Engine.Frame();
			In(state);
			Tick(state, A);  // the animator updates a state in the frame it enters it
			Tick(state);
			Seconds(hold - 1 / 60f);
			Engine.Hold("X Attack", false);
			Engine.Frame();
			Out(state);
			return Object.FindObjectsOfType<PlayerBomb>().Last();
		}

		PlayerBomb thrown = Throw(0.45f);
		// 0.45 s reaches the 0.3 s preset but not the 0.6 s one, so force 10 gives (0.6, 0.8) × 10
		// = (6, 8).
		Near(new Vector2(6, 8), V(thrown));
		A.SetInteger("XReload", 4);
		// A ground floor beside the bomb: within 0.2 s its model and hitbox are hidden, and by the
		// time it is destroyed, XReload (set to 4 by hand) reads 0 again.
		Kit.Obj("Floor", thrown.transform.position + new Vector3(1.5f, 1, 0), null, "Ground").AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
		Seconds(0.2f);
		Assert.False(thrown.MyModel.activeSelf || thrown.MyHitbox.gameObject.activeSelf);
		Seconds(0.5f);
		Assert.True(thrown == null);
		Assert.Equal(0, A.GetInteger("XReload"));
		Engine.Hold("X Attack");
		Engine.Frame();
		Run(state);  // left while the button is still down: a frame's hold
		Engine.Hold("X Attack", false);
		// A single frame's hold reaches only the 0 s preset: (0.6, 0.8) × 5 = (3, 4).
		Near(new Vector2(3, 4), V(Object.FindObjectsOfType<PlayerBomb>().Last()));

		// In analog mode the asserts fit base + increase × held seconds, capped at BombMaxHold:
		// 0.2 s gives (2, 3) + 0.2 × (4, 2) = (2.8, 3.4), and 1 s is capped to 0.5, giving (4, 4).
		balance.AxisType = AxisRead.ANALOG;
		balance.BombBaseImpulse = new Vector2(2, 3);
		balance.BombImpulseIncrease = new Vector2(4, 2);
		balance.BombMaxHold = 0.5f;
		Near(new Vector2(2.8f, 3.4f), V(Throw(0.2f)));
		Near(new Vector2(4, 4), V(Throw(1)));
	}

	[Fact]
	public void Specials_ClaymoreOmnislashAndOrbMoveThePlayer()
	{
		StartRun();
		// After 0.2 s in the launch state, the claymore is shown 3 units above the player with its
		// collider off; the rejoin state, updated for 0.8 s, hides it again and sets
		// ConditionTrigger.
		PlayerClaymore claymore = G.ClaymoreSpecial;
		GameObject sword = claymore.gameObject;
		var launch = New<ClaymoreLaunchState>();
		In(launch);
		Seconds(0.2f);
		Out(launch);
		Assert.True(sword.activeSelf && !claymore.MyCollider.activeSelf);
		Near(P + Vector3.up * 3, sword.transform.position);
		var rejoin = New<ClaymoreRejoinState>();
		In(rejoin);
		Tick(rejoin);
		Seconds(0.8f);
		Out(rejoin);
		Assert.True(A.GetBool("ConditionTrigger") && !sword.activeSelf);

		// Range 5 with a ground mask on layer 8; Joystick Y -1 sends the slash straight down, from
		// y -6 to -11 when nothing is in the way.
		var omnislash = New<OmnislashState>(s => { s.MyBalance = New<OmnislashBalance>(b => b.OmnislashRange = 5); s.GroundLayer = 1 << 8; });
		Player.transform.position = new Vector3(6, -6, 0);
		A.SetFloat("Joystick Y", -1);
		Run(omnislash);
		Near(new Vector3(6, -11, 0), P);
		// A ground wall below at y -16 cuts the second 5-unit slash short, stopping the player at
		// -14 instead of -16.
		Kit.Obj("Wall", new Vector3(6, -16, 0), null, "Ground", box: 2);
		Run(omnislash);
		Near(new Vector3(6, -14, 0), P);

		Run(New<OrbAttackState>());  // towards the orb, up and ahead of the player
		// A speed of 30 at 45°: 30 × 0.7071 ≈ 21.213 on each axis.
		Near(new Vector2(21.213f, 21.213f), Body.velocity);
	}

	[Fact]
	public void CaneAndSpin_FallJumpByTheDropAndSpinMoves()
	{
		StartRun();
		A.SetInteger("CurrentAttackButton", 0);
		Engine.SetAxis("Horizontal", -1);
		Engine.Hold("X Attack");
		Engine.Frame();
		var cane = New<CaneAttackState>();
		In(cane);
		Assert.True(A.GetBool("HoldButton") && !A.GetBool("CanMove"));
		Seconds(0.5f);
		// A bird killed by the cane ends the attack; after the next update and the exit, the
		// player moves again, left at 10 and falling faster than 4.
		EventManager.TriggerEvent(EVENT_MONSTER_DIED, null, EnemyID.ENEMY_BIRD, WeaponsName.Cane, AttackFlag.PRIMARY);
		Tick(cane, A);
		Out(cane);
		Assert.True(A.GetBool("ConditionTrigger") && !A.GetBool("HoldButton") && A.GetBool("CanMove"));
		Assert.True(Body.velocity.x == -10 && Body.velocity.y < -4);

		// Drops the player 4 units; the Additive jump comes out 4 above the Flat one, 14 against
		// 10.
		Player.transform.position += new Vector3(0, -4, 0);
		float Jump(CaneJumpState.CalculationMethod type)
		{
			In(New<CaneJumpState>(s => s.Type = type));
			return Body.velocity.y;
		}
		Assert.Equal(10f, Jump(CaneJumpState.CalculationMethod.Flat), 3);
		Assert.Equal(14f, Jump(CaneJumpState.CalculationMethod.Additive), 3);

		GameObject[] rocks = { Engine.Prefab("Small"), Engine.Prefab("Medium"), Engine.Prefab("Big") };
		// The presets need 0, 3 and 6 units: Medium's 3 is reached and Big's 6 is not; its (1, 1,
		// 1) offset is mirrored to (-1, 1, 1) because the player faces left.
		In(New<CaneProjectile>(s => s.numericProjectiles = rocks.Select((r, i) => new CaneProjectile.CaneProjStruct { requiredDistance = 3 * i, prefab = r, offset = Vector3.one }).ToArray()));
		Near(P + new Vector3(-1, 1, 1), GameObject.Find("Medium(Clone)").transform.position);
		Assert.Null(GameObject.Find("Big(Clone)"));

		// The air spin jumps at SpinAttackJump 9 and puts its effect at the ground check; the
		// grounded spin moves the player left at 6 and lets it turn.
		var balance = New<SwordBalance>(b => { b.SpinAttackJump = 9; b.SpinAttackSpeed = 6; });
		In(New<AirSpinAttackState>(s => { s.MyBalance = balance; s.JumpFX = rocks[0]; }));
		Assert.Equal(9f, Body.velocity.y);
		Near(G.Groundcheck.position, GameObject.Find("Small(Clone)").transform.position);
		Run(New<GroundedSpinAttackState>(s => s.MyBalance = balance));
		Assert.True(Body.velocity == new Vector2(-6, 0) && A.GetBool("CanTurn"));

		In(cane);  // the button still down, then let go
		Tick(cane);
		Engine.Hold("X Attack", false);
		Engine.Frame();
		Assert.False(A.GetBool("HoldButton"));
	}

	[Fact]
	public void PlayFX_FollowsThePlayer_CancelFXRemovesOnlyCancelableOnes()
	{
		StartRun();
		GameObject spark = Prefab("Spark", typeof(FXScript));
		// The first effect skips turning and can be cancelled; the second sits one unit to the
		// right and survives the cancel. Both keep their place relative to the player after it
		// moves.
		In(New<PlayFXState>(s => { s.MyFX = spark; s.isTurning = false; s.IsCancelable = true; }));
		In(New<PlayFXState>(s => { s.MyFX = spark; s.Offset = Vector3.right; }));
		FXScript[] fx = Object.FindObjectsOfType<FXScript>();
		Player.transform.position += new Vector3(3, 2, 0);
		Engine.Frame();
		Near(P, fx[0].transform.position);
		Near(P + Vector3.right, fx[1].transform.position);

		// With onExit set, entering removes nothing, and the exit removes only the cancelable
		// effect.
		var cancel = New<CancelFXState>(s => s.onExit = true);
		In(cancel);
		Assert.True(fx[0] != null);
		Out(cancel);
		Assert.True(fx[0] == null && fx[1] != null);

		In(New<SoundState>(s => { s.soundToPlay = "Jump"; s.delay = 0.2f; }));
		Assert.Empty(Game.soundManager.FXSource.Played);
		Seconds(0.3f);
		Assert.Equal("Jump", Game.soundManager.FXSource.Played.Single().name);
	}

	[Fact]
	public void RumbleState_StartsAndStopsTheRumbleNamedInItsField()
	{
		StartRun();
		float Left() => GamePad.LeftMotor(PlayerIndex.One);
		RumbleState Rumble(string name, float value, float duration = 0) => New<RumbleState>(s => { s.rumbleName = name; s.rumbleValue = Vector2.one * value; s.hasDuration = duration > 0; s.duration = duration; });
		RumbleState charge = Rumble("Charge", 0.3f), spin = Rumble("Spin", 0.8f), hit = Rumble("Hit", 1, 0.2f);

		In(charge);
		In(spin);
		Out(spin);
		Assert.Equal(0.3f, Left());
		// Hit is timed, so leaving its state keeps the motor at 1 until its 0.2 s have run; then
		// Charge's 0.3 returns, and leaving Charge stops the motor.
		In(hit);
		Out(hit);
		Assert.Equal(1f, Left());
		Seconds(0.3f);
		Assert.Equal(0.3f, Left());
		Out(charge);
		Assert.Equal(0f, Left());
	}
}
