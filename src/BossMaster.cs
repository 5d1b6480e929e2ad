/*
 * Runs a phased boss fight through its Animator, where each phase owns a group of generators and
 * the Phase integer tracks the current one. Each destroyed generator raises EVENT_BOSS_HIT.
 * NextPhase then advances only once every generator in the current group is dead. Past the last
 * group, the Death bool is set instead.
 */
using System;
using UnityEngine;

/// <summary>
/// Master de boss, gère le système de phase, les mécaniques de projectile, etc...
/// </summary>
public class BossMaster : MonoBehaviour
{
    /// <summary>
    /// Phase is 1-based: phase N reads myGenerators[N - 1], so it must start at 1 or higher for
    /// NextPhase and ActivateNextGenerator to index correctly.
    /// </summary>
    [Header("Boss")]
    public int phase;
    [Serializable]
    public struct GenStruct
    {
        public Generator[] myGens;
    }
    public GenStruct[] myGenerators;

    [Header("Homing Wave")]
    public Transform homingStartPoint;
    public GameObject homingProjectile;
    public int waveNumber;
    public float arcMinDegree;
    public float arcMaxDegree;
    [NonSerialized] public Animator _animator;

    private void Awake()
    {
        if (myGenerators.Length <= 0)
        {
            Debug.LogError("Boss should have at least one Generator !");
        }
        _animator = GetComponent<Animator>();
    }

    private void Start()
    {
        // Subscribed here and removed in OnDestroy, so a destroyed boss stops reacting to hits.
        EventManager.StartListening(EventName.EVENT_BOSS_HIT, NextPhase);
        _animator.SetInteger("Phase", phase);
    }

    /// <summary>
    /// Voir si on peut passer à la phase suivante
    /// </summary>
    public void NextPhase(object[] idgaf)
    {
        bool canPass = true;
        // One living generator blocks the advance. With three generators, the first two hits leave
        // canPass false, and the third calls ForceNextPhase.
        foreach (Generator gen in myGenerators[phase - 1].myGens)
        {
            if (gen.partAlive)
            {
                canPass = false;
            }
        }

        if (canPass)
        {
            ForceNextPhase();
        }
    }

    /// <summary>
    /// Passer à la phase suivante
    /// </summary>
    public void ForceNextPhase()
    {
        phase += 1;
        // With two groups, moving from phase 2 to 3 fails this test, so the animator gets Death
        // rather than a Phase of 3.
        if (myGenerators.Length >= phase)
        {
            _animator.SetInteger("Phase", phase);
        }
        else
        {
            _animator.SetBool("Death", true);
        }
    }

    public void ActivateNextGenerator()
    {
        foreach (Generator gen in myGenerators[phase - 1].myGens)
        {
            gen.ActivateMe();
        }
    }

    public void HomingWave()
    {
        for (float i = 0; i < waveNumber; i++)
        {
            float randDegree;
            if (waveNumber <= 1)
            {
                randDegree = arcMinDegree + (arcMaxDegree - arcMinDegree)/2; 
            }
            else
            {
                // Angles are spread evenly from min to max, and a single projectile takes the
                // middle. With 3 projectiles, a min of 0 and a max of 90, they get 0, 45 and 90,
                // which the next step turns into 180, 135 and 90 degrees of z rotation.
                randDegree = arcMinDegree + (arcMaxDegree - arcMinDegree) * (i / (waveNumber - 1));
            }
            randDegree = 180 - randDegree;
            Instantiate(homingProjectile, homingStartPoint.position, Quaternion.Euler(new Vector3(0, 0, randDegree)));
        }
    }

    public void BossDeath()
    {
        EventManager.TriggerEvent(EventName.EVENT_BOSS_DEATH, gameObject);
        EventManager.TriggerEvent(EventName.EVENT_GAME_END, gameObject);

        GameManager.Instance.soundManager.PlaySound("Victory Music");

        // The play time uses unscaled time, so stretches spent at a time scale of zero still count
        // toward it.
        GameManager.Instance.gameEndTime = Time.unscaledTime - GameManager.Instance.player.GetComponent<PlayerGlobal>()._startTime;
        GameManager.Instance.menuState = StartMainState.VICTORY;
        GameManager.Instance.BackToMainMenu();
    }

    private void OnDestroy()
    {
        EventManager.StopListening(EventName.EVENT_BOSS_HIT, NextPhase);
    }
}
