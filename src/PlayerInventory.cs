/*
 * Keeps the player's weapon slots and health. Slot 0 is X, slot 1 is Y and an optional slot 2 is
 * B. Start builds the pickup lookup, fills the slots from the balance asset or the inspector, and
 * then announces the inventory. Every change goes through ChangeInventory, which resets the Y and
 * B cooldowns on PlayerGlobal and sends the weapon-changed event. Event handlers for damage,
 * boomerang returns and bomb returns update health and the reload animator integers.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class PlayerInventory : MonoBehaviour
{
	[Header("Debug")] 
	public bool DebugInventory = true;
	[ShowIf("DebugInventory")]
	public int lifePoint;
	[ShowIf("DebugInventory")]
	public WeaponsName[] Inventory = new WeaponsName[3];

	[Serializable]
	public struct PickupStruct
	{
		public WeaponsName weap;
		public GameObject pickup;
	}

	/// <summary>
	/// Values cast to WeaponsName to fill slots marked Random.
	/// </summary>
	private int[] baseWeap = {2, 3, 4};
	private Dictionary<WeaponsName, GameObject> _pickupDic = new Dictionary<WeaponsName, GameObject>();
	[NonSerialized] public int health;
	[Header("References")] public PlayerCollisionBox _collision;
	private Animator _animator;
	private PlayerGlobal _global;
	public PickupStruct[] pickups;


	void Awake()
	{
		_animator = GetComponent<Animator>();
		_global = GetComponent<PlayerGlobal>();
	}

	private void Start()
	{
		EventManager.StartListening(EventName.EVENT_PLAYER_HURT, TakeDamage);
		EventManager.StartListening(EventName.EVENT_WEAPON_BOOMERANG_BACK, BoomerangBack);
		EventManager.StartListening(EventName.EVENT_WEAPON_BOMB_BACK, BombBack);
		
		foreach (var pickup in pickups)
		{
			// A weapon listed twice in pickups makes Dictionary.Add throw, which stops the rest of
			// Start.
			_pickupDic.Add(pickup.weap, pickup.pickup);
		}

		// With DebugInventory on, the inventory and lifePoint set in the inspector are kept as
		// they are.
		if (!DebugInventory)
		{
			Inventory = new WeaponsName[_global.PlayerBalance.Inventory.Length];
			for (int i = 0; i < _global.PlayerBalance.Inventory.Length; i++)
			{
				Inventory[i] = _global.PlayerBalance.Inventory[i];
			}

			for (int i = 0; i < Inventory.Length; i++)
			{
				if (Inventory[i] == WeaponsName.Random)
				{
					// Random.Range over ints excludes its upper bound, so the index is 0, 1 or 2.
					Inventory[i] = (WeaponsName)baseWeap[UnityEngine.Random.Range(0, baseWeap.Length)];
				}
			}
		}

		lifePoint = DebugInventory ? lifePoint : _global.PlayerBalance.Health;
		health = lifePoint;
		ChangeInventory(Inventory);
	}

	private void TakeDamage(object[] idagf)
	{
		// Each hurt event costs one point. The death and freeze events fire on every hit at zero
		// or below, with the run time in unscaled seconds.
		health--;
		if (health <= 0)
		{
			EventManager.TriggerEvent(EventName.EVENT_PLAYER_DIED, this.gameObject, Time.unscaledTime - _global._startTime);
			EventManager.TriggerEvent(EventName.EVENT_PLAYER_FREEZE, this.gameObject, false);
		}

		// Sends the event again so listeners get the new health along with the inventory.
		ChangeInventory(Inventory);
	}

	public void ChangeInventory(WeaponsName[] inventory)
	{
		Inventory = inventory;
		OrbCheck();
		// A slot that is not Open counts as a held weapon and resets that
		// button's cooldown to one. The array needs at least two slots.
		if (Inventory[1] != WeaponsName.Open)
		{
			_global.Ycooldown = Vector2.one;
		}

		if (Inventory.Length >= 3 && Inventory[2] != WeaponsName.Open)
		{
			_global.Bcooldown = Vector2.one;
		}

		EventManager.TriggerEvent(EventName.EVENT_PLAYER_WEAPON_CHANGED, this.gameObject, new object[]{Inventory, health, lifePoint});
	}

	public void PickupWeapon(bool isRight)
	{
		if (_collision.currentPickup != null)
		{
			// The right hand uses slot 2 only if there are three slots; otherwise both hands use
			// slot 1. Example: with two slots and isRight true, slot 1 is replaced.
			int whichHand = (isRight && Inventory.Length == 3) ? 2 : 1;
		
			// Any weapon already held is dropped as its pickup prefab at the new pickup's
			// position. A weapon with no entry in pickups throws KeyNotFoundException here.
			if (Inventory[whichHand] != WeaponsName.Open)
			{
				Instantiate(_pickupDic[Inventory[whichHand]], _collision.currentPickup.transform.position, Quaternion.identity,
					_collision.currentPickup.transform.GetRootParent());
			}

			Inventory[whichHand] = _collision.currentPickup.Weapon;
			EventManager.TriggerEvent(EventName.EVENT_WEAPON_PICKED_UP, this.gameObject, new object[]{_collision.currentPickup.Weapon});
			_collision.currentPickup.PickedUp();
			ChangeInventory(Inventory);
			
			// Clears the reload state of the slot that was just filled.
			if (whichHand == 1)
			{
				_animator.SetInteger("YReload", 0);
			}
			else
			{
				_animator.SetInteger("BReload", 0);
			}
			GameManager.Instance.soundManager.PlaySound("Changed Weapon", 0f);
		}
	}

	private void BoomerangBack(object[] parameters)
	{
		// PlayerBoomerang sends its button id as the event's second parameter.
		int buttonID = ((int)parameters[1]);

		if (buttonID == 0)
		{
			_animator.SetInteger("XReload", 0);
			_global.Xcooldown = Vector2.one;
		}
		else if (buttonID == 1)
		{
			_animator.SetInteger("YReload", 0);
			_global.Ycooldown = Vector2.one;
		}
		else if (buttonID == 2)
		{
			_animator.SetInteger("BReload", 0);
			_global.Bcooldown = Vector2.one;
		}

		// A combo with ComboWeapon Boomerang ends when a boomerang comes back.
		if (_animator.GetInteger("ComboWeapon") == (int)WeaponAttacks.Boomerang)
		{
			_animator.SetBool("Combo", false);
		}
		GameManager.Instance.soundManager.PlaySound("Boomerang Back", 0f);
	}

	private void BombBack(object[] parameters)
	{
		int buttonID = ((int) parameters[1]);

		// The reload is cleared only if that slot still holds a bomb. A bomb whose slot has been
		// swapped out returns without effect, and no cooldown is set here.
		if (buttonID == 0 && Inventory[0] == WeaponsName.Bomb)
		{
			_animator.SetInteger("XReload", 0);
		}
		else if (buttonID == 1 && Inventory[1] == WeaponsName.Bomb)
		{
			_animator.SetInteger("YReload", 0);
		}
		else if (buttonID == 2 && Inventory[2] == WeaponsName.Bomb)
		{
			_animator.SetInteger("BReload", 0);
		}
	}

	private void OrbCheck()
	{
		if (Inventory[0] == WeaponsName.Orb || Inventory[1] == WeaponsName.Orb)
		{
			_global.OrbActive.SetActive(true);
		}
		else if (Inventory.Length > 2)
		{
			if (Inventory[2] == WeaponsName.Orb)
			{
				_global.OrbActive.SetActive(true);
			}
			else
			{
				_global.OrbActive.SetActive(false);
			}
		}
		else
		{
			_global.OrbActive.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		EventManager.StopListening(EventName.EVENT_PLAYER_HURT, TakeDamage);
		EventManager.StopListening(EventName.EVENT_WEAPON_BOOMERANG_BACK, BoomerangBack);
		EventManager.StopListening(EventName.EVENT_WEAPON_BOMB_BACK, BombBack);
	}
}
