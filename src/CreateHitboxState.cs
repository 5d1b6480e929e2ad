/*
 * Spawns a hitbox prefab on entering the state. It sets the prefab's lifetime through
 * DestroyTimer, scales it to hitboxSize, places it beside the player mirrored by facing, and
 * assigns the attack data.
 */
using UnityEngine;

public class CreateHitboxState : StateMachineBehaviour
{
    public GameObject hitboxPrefab;

    [Space]
    public float hitboxDuration;
    public Vector2 hitboxSize;
    public Vector2 hitboxPositionFromPlayer;
    public HitboxStruct generatedHitbox;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameObject hitbox = Instantiate(hitboxPrefab);

        hitbox.GetComponent<DestroyTimer>().timerUntilDestruction = hitboxDuration;
        hitbox.transform.localScale = new Vector3(hitboxSize.x, hitboxSize.y, 1);
        // The X offset flips with transform.right.x and the Y offset does not; Z becomes 0.
        hitbox.transform.position = new Vector3(animator.transform.position.x + animator.transform.right.x * hitboxPositionFromPlayer.x, animator.transform.position.y + hitboxPositionFromPlayer.y);
        hitbox.GetComponent<PlayerHitbox>().HitboxProperty = generatedHitbox;
    }
}
