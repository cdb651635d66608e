/*
 * Mirrors an enemy's animation state onto an Animator. Each frame, Update reads the state from the
 * ZombieAI component that Start fetched and passes it to ZombieAnimation, which acts only when
 * that state differs from the last one applied. Every change first goes through ResetState, which
 * zeroes the movement and death parameters and raises the AnyState flag; the next Update lowers
 * that flag again.
 */
using UnityEngine;

public class EnemiesAnimatorController : MonoBehaviour
{
    public Animator animator;
    private ZombieAI zombieAI;
    public EnemyStateToAnimation actualState;

    private ZombieAI enemyBehavoiur;
    bool _dieGarrote;

    bool dead;

    /// <summary>
    /// Needs a ZombieAI component on the same GameObject, and must run before Update reads
    /// enemyBehavoiur.
    /// </summary>
    void Start()
    {
        zombieAI = GetComponent<ZombieAI>();

        enemyBehavoiur = GetComponent<ZombieAI>();
    }

	// Update is called once per frame
	void Update ()
    {
	    // AnyState is cleared here, before ZombieAnimation can call ResetState, so after a change
	    // it stays true for exactly one frame: it is set during this frame and cleared at the
	    // start of the next.
	    if(animator.GetBool("AnyState"))
        {
            animator.SetBool("AnyState", false);
        }
	    ZombieAnimation(enemyBehavoiur.EnemyStateToAnimation);
	}

    void ZombieAnimation(EnemyStateToAnimation state)
    {
        // The early return stops triggers from firing every frame: Attack1 fires once when the
        // state switches to it, and not again until a different state has been applied.
        if(actualState == state)
        {
            return;
        }

        switch (state)
        {
            case EnemyStateToAnimation.Idle:
                ResetState();
                break;
            case EnemyStateToAnimation.Attack1:
                ResetState();
                animator.SetTrigger("Attack1");
                break;
            case EnemyStateToAnimation.Attack2:
                ResetState();
                animator.SetTrigger("Attack2");
                break;
            case EnemyStateToAnimation.Run:
                ResetState();
                // ResetState has just set Speed to 0, so Run has to set 0.6 after it and not
                // before.
                animator.SetFloat("Speed", 0.6f);
                break;
            case EnemyStateToAnimation.Die:
                ResetState();
                animator.SetBool("Die", true);
                break;
        }

        actualState = state;
    }

    void MariachiAnimation(EnemyStateToAnimation state)
    {
        if (actualState == state)
        {
            return;
        }

        switch (state)
        {
            case EnemyStateToAnimation.Idle:
                ResetState();
                break;
            case EnemyStateToAnimation.Attack1:
                ResetState();
                animator.SetTrigger("Attack1");
                break;
            case EnemyStateToAnimation.Attack2:
                ResetState();
                animator.SetTrigger("Attack2");
                break;
            case EnemyStateToAnimation.Run:
                ResetState();
                animator.SetFloat("Speed", 0.6f);
                break;
            case EnemyStateToAnimation.Die:
                ResetState();
                animator.SetBool("Die", true);
                break;
        }

        actualState = state;
    }

    void ResetState()
    {
        animator.SetBool("AnyState", true);
        animator.SetFloat("Speed",0f);
        animator.SetBool("Run", false);
        animator.SetBool("Die", false);
    }
}
