/*
 * Spawns at most one projectile when the animator enters this state, picked by how far the player
 * has dropped below PlayerGlobal's FallPointY.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

public class CaneProjectile : StateMachineBehaviour
{
    [Serializable]
    public struct CaneProjStruct
    {
        public float requiredDistance;
        public GameObject prefab;
        public Vector3 offset;
    }
    public CaneProjStruct[] numericProjectiles;

    private PlayerGlobal _global;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Récupérer références
        if (_global == null)
        {
            _global = animator.GetComponent<PlayerGlobal>();
        }

        // Détermination
        for (int i = numericProjectiles.Length - 1; i >= 0; i--)
        {
            // Entries are scanned from the last one down, and the first whose requiredDistance is
            // met wins, so entries should be sorted by ascending distance. A drop of 5 with
            // thresholds 0, 3 and 6 picks index 1. If no threshold is met, nothing spawns.
            if (_global.FallPointY - animator.transform.position.y >= numericProjectiles[i].requiredDistance)
            {
                // The offset's x is scaled by right.x, so the spawn point mirrors to whichever
                // side the player faces.
                Instantiate(numericProjectiles[i].prefab, animator.transform.position + UnityExtender.WithX(numericProjectiles[i].offset, numericProjectiles[i].offset.x * animator.transform.right.x), animator.transform.rotation);
                break;
            }
        }
    }
}
