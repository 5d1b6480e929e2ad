/*
 * Sets up the player at the start of a level. Start keeps only the first player object and
 * destroys any other copy. It then places the player and camera in the starting room, creates
 * fresh run upgrades and the flail, and applies the starting upgrades. Last, it hands the quests
 * and this component to the game's managers. Two event handlers record frozen enemies and whether
 * any enemy has died, and OnDestroy removes both handlers.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerGlobal : MonoBehaviour
{
	[Header("Balance")]
	public GlobalBalance PlayerBalance;
	
	[Header("Prefabs")]
	[SerializeField] private GameObject flailPrefab;
	[SerializeField] private GameObject wallHoldFX;
	
	public GameObject FXSuprised;

	[Header("Reference")]
	public GameObject superMarioHitbox;
	public Transform Groundcheck;
	
	[HideInInspector] public PlayerClaymore ClaymoreSpecial;
	[HideInInspector] public Transform OmnislashSpecial;
	[HideInInspector] public GameObject OrbActive;
	[HideInInspector] public Transform OrbReal;
	public PlayerHitbox[] Hitboxes;
	public PlayerHurtbox Hurtbox;
	[NonSerialized] public RunUpgrades playerUpgrades;
	[NonSerialized] public List<UpgradeObject> upgradesList = new List<UpgradeObject>();
	[NonSerialized] public bool KilledEnemy;
	[HideInInspector] public float FallPointY;
	[NonSerialized] public PlayerFlail myFlail;
	[NonSerialized] public GameObject myWallFX;
	[NonSerialized] public List<Enemy> FrozenEnemy = new List<Enemy>();
	/// <summary>
	/// Cooldown vectors for the X, Y and B buttons. X starts at one, while Y and B start at zero
	/// until PlayerInventory.ChangeInventory finds a weapon in that slot.
	/// </summary>
	[NonSerialized] public Vector2 Xcooldown = Vector2.one;
	[NonSerialized] public Vector2 Ycooldown = Vector2.zero;
	[NonSerialized] public Vector2 Bcooldown = Vector2.zero;
	/// <summary>
	/// Unscaled start time, so the run time that PlayerInventory reports on death ignores
	/// slow-motion and pause.
	/// </summary>
	[NonSerialized] public float _startTime;

	private void Start()
	{
		EventManager.StartListening(EventName.EVENT_MONSTER_FREEZE, EnemyFreezed);
		EventManager.StartListening(EventName.EVENT_MONSTER_DIED, EnemyDied);

		// The first player to start registers itself when no player prefab is queued. Any other
		// player object that is not the registered one destroys itself and returns before doing
		// any setup.
		if (GameManager.Instance.playerToInstantiate == null && GameManager.Instance.player == null)
		{
			GameManager.Instance.player = this.gameObject;
		}
		else if (GameManager.Instance.player != this.gameObject)
		{
			Destroy(gameObject);
			return;
		}

    	LevelManager levelManager = GameManager.Instance.levelManager;
		Vector2 startPos = Vector2.zero;
		MapRoom startingRoom = levelManager.actualMapLayout.GetStartingRoom();

		// Puts the start point at the horizontal middle of the room and 6 units above its bottom,
		// using one room height down for rooms one tall and two for rooms two tall. Example:
		// roomsWidth 20, roomsHeight 12 and a 1x1 room give (10, -6). A size with no case leaves
		// the point at the origin.
		switch (startingRoom.size)
		{
			case RoomSize.ROOM_SIZE_1x1:
				startPos = new Vector2(levelManager.roomsWidth / 2f, -levelManager.roomsHeight + 6f);
				break;
			case RoomSize.ROOM_SIZE_1x2:
				startPos = new Vector2(levelManager.roomsWidth / 2f, (-2f * levelManager.roomsHeight) + 6f);
				break;
			case RoomSize.ROOM_SIZE_2x1:
				startPos = new Vector2(levelManager.roomsWidth, -levelManager.roomsHeight + 6f);
				break;
			case RoomSize.ROOM_SIZE_2x2:
				startPos = new Vector2(levelManager.roomsWidth, (-2f * levelManager.roomsHeight) + 6f);
				break;
			
		}
		
		// The camera keeps its own z and sits 2 units below the player's start point.
		Camera.main.transform.position = startPos.WithRelativeY(-2f).WithZ(Camera.main.transform.position.z);
		transform.position = ((Vector3)startPos).WithZ(0f);

		// Each Start makes a new RunUpgrades instance, so no upgrades carry over from an earlier
		// scene.
		playerUpgrades = ScriptableObject.CreateInstance<RunUpgrades>();

		myFlail = Instantiate(flailPrefab, transform.position, Quaternion.identity).GetComponent<PlayerFlail>();

		// Starting upgrades run only after playerUpgrades and myFlail have been assigned.
		foreach (UpgradeObject upgrade in PlayerBalance.StartUpgrades)
		{
			upgrade.DoUpgrade(gameObject);
		}

		GameManager.Instance.questManager.Initialize(PlayerBalance.MyQuests);
		GameManager.Instance.scoringManager.pGlobal = this;
		_startTime = Time.unscaledTime;
	}

	private void EnemyFreezed(object[] parameters)
	{
		Enemy freezed = (Enemy) parameters[1];
		FrozenEnemy.Add(freezed);
	}

	private void EnemyDied(object[] idgaf)
	{
		KilledEnemy = true;
	}

	public void FallFromPlateform()
	{
		Collider2D[] colliders = new Collider2D[10];
		// Fills a buffer of at most 10 colliders that overlap a box at the ground check. The box
		// is as wide as the check's world scale and 2 units tall, and slots it does not fill stay
		// null.
		Physics2D.OverlapBox(Groundcheck.position, Groundcheck.lossyScale.WithY(2f), 0, new ContactFilter2D(), colliders);
		if (colliders.Length > 0)
		{
			foreach (Collider2D coll in colliders)
			{
				if (coll != null && coll.tag == "Plateform")
				{
					PlateformScript testPlat = coll.GetComponent<PlateformScript>();
					// Only platforms that are not already off get switched off, so calling this
					// again on the same platform does nothing.
					if (testPlat != null && !testPlat.IsOff)
					{
						testPlat.SetMeOff();
					}
				}
			}
		}
	}

	public void Surprised()
	{
		if (FXSuprised != null)
		{
			Instantiate(FXSuprised, transform);
		}
	}

	private void OnDestroy()
	{
		EventManager.StopListening(EventName.EVENT_MONSTER_FREEZE, EnemyFreezed);
		EventManager.StopListening(EventName.EVENT_MONSTER_DIED, EnemyDied);
	}
}
