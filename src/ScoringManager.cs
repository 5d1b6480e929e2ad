/*
 * Builds a run's score from kill rewards driven by events, quest rewards and a final time rank,
 * then records it in ScoreData. Start loads the saved scores and subscribes to monster,
 * projectile, boss and player-hurt events; Initialize resets the run; RunIsOver adds the time
 * bonus and saves when GameManager.useSave is set.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

public class ScoringManager : MonoBehaviour {
	
	/// <summary>
	/// The score is kept as a float and floored when read, so 149.9 reads as 149.
	/// </summary>
	public int CurrentScore => Mathf.FloorToInt(_currentScore);

	[ReadOnly][SerializeField] 
	private float _currentScore;

	[Header("Tweaking Quest")]
	public float[] palierMultiplier;
	
	[Serializable]
	public struct TimeRankStruct
	{
		public string rankName;
		[Space]
		public float timeLimit;
		public float scoreReward;
	}
	
	[Header("Tweaking Time")]
	public TimeRankStruct[] timeReward;

	private float					_difficulty;
	
	[NonSerialized]
	public Difficulty				_currentDifficulty;
	[NonSerialized]
	public PlayerCharacter			_currentCharacter;
	[NonSerialized]
	public PlayerGlobal				pGlobal;

	[NonSerialized]
	public ScoreData				score;

	[NonSerialized]
	public int									enemyCount;
	[NonSerialized]
	public int									damageCount;

	[NonSerialized]
	public TimeRankStruct						currentRank;

	[Header("Tweaking Kill")] 
	public int flailKnightReward = 100;
	public int turretReward = 25;
	public int birdReward = 50;
	public int gruntReward = 50;
	public int bossReward = 1500;
	public int projectileReward = 5;

	private void Start()
	{
		// The fallback given to LoadData is new ScoreData(!useSave), which on this branch is
		// ScoreData(false); without saves a fresh ScoreData(true) is used.
		score = GameManager.Instance.useSave ? SaveManager.LoadData("score.dat", new ScoreData(!GameManager.Instance.useSave)) : new ScoreData(true);
        
		EventManager.StartListening(EventName.EVENT_MONSTER_DIED, EnemyKilled);
		EventManager.StartListening(EventName.EVENT_PROJECTILE_DESTROYED, ProjectileKilled);
		EventManager.StartListening(EventName.EVENT_BOSS_DEATH, BossKilled);
		EventManager.StartListening(EventName.EVENT_PLAYER_HURT, DamageTaken);
    }

	public void Initialize(float scoredifficulty, Difficulty difficulty)
	{
		_currentScore = 0;

		_difficulty = scoredifficulty;
		_currentDifficulty = difficulty;

		enemyCount = 0;
		damageCount = 0;
	}

	public void QuestOver(int reward)
	{
		// Tiers past the end of palierMultiplier reuse the last entry: with three multipliers,
		// palier 5 uses index 2. The array must not be empty.
		var realMultiplier = GameManager.Instance.questManager.palier < palierMultiplier.Length 
			                     ? palierMultiplier[GameManager.Instance.questManager.palier] : palierMultiplier[palierMultiplier.Length - 1];
		_currentScore += reward * realMultiplier * _difficulty;
	}

	void EnemyKilled(params object[] parameters)
	{
		// The enemy id is read from parameters[1]; ids absent from the switch give a reward of 0
		// but still increase enemyCount.
		var id = (EnemyID)parameters[1];
		int reward = 0;
		switch (id)
		{
			case EnemyID.ENEMY_BIRD:
				reward = birdReward;
				break;
			case EnemyID.ENEMY_TURRET:
				reward = turretReward;
				break;
			case EnemyID.ENEMY_KOOPA:
				reward = gruntReward;
				break;
			case EnemyID.ENEMY_FLAIL_KNIGHT:
				reward = flailKnightReward;
				break;
		}

		enemyCount++;
		// pGlobal must be assigned before kill events arrive. Example: reward 50, difficulty 1.5
		// and multiplier 2 add 150.
		_currentScore += reward * _difficulty * pGlobal.PlayerBalance.multiplier;
	}

	void ProjectileKilled(params object[] idgaf)
	{
		_currentScore += projectileReward * _difficulty * pGlobal.PlayerBalance.multiplier;
	}

	void BossKilled(params object[] idgaf)
	{
		_currentScore += bossReward * _difficulty * pGlobal.PlayerBalance.multiplier;
	}

	void DamageTaken(params object[] idgaf)
	{
		damageCount++;
	}
	
	public void RunIsOver()
	{
		var t = GameManager.Instance.gameEndTime;
		bool stop = false;
		// Ranks are tried in array order and the first whose timeLimit is at least the end time
		// wins, so only an order of rising limits gives the tightest match.
		foreach (var rank in timeReward)
		{
			if (t <= rank.timeLimit)
			{
				_currentScore += rank.scoreReward;
				currentRank = rank;
				stop = true;
				break;
			}
		}

		// An end time above every limit gets the last rank with no reward added; timeReward needs
		// at least one entry.
		if (!stop)
		{
			currentRank = timeReward[timeReward.Length - 1];
		}
        
		score.AddScore(_currentCharacter, _currentDifficulty, _currentScore, GameManager.Instance.gameEndTime);
		if (GameManager.Instance.useSave) SaveManager.SaveData("score.dat", score);
	}

	private void OnDestroy()
	{
		EventManager.StopListening(EventName.EVENT_MONSTER_DIED, EnemyKilled);
		EventManager.StopListening(EventName.EVENT_PROJECTILE_DESTROYED, ProjectileKilled);
		EventManager.StopListening(EventName.EVENT_BOSS_DEATH, BossKilled);
		EventManager.StopListening(EventName.EVENT_PLAYER_HURT, DamageTaken);
	}
}
