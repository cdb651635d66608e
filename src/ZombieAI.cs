using UnityEngine;

/// <summary>
/// A zombie waits, warns the player, then chases it and kills it on reach. The current character's
/// WaitZombie prop adds seconds to the wait and its SpeedZombie prop takes a share off the speed. It is
/// removed once DestroyDistance behind the player. Nothing moves while the game is paused.
/// </summary>
public class ZombieAI : EnemyBehavoiur
{
    public ZombieType zombieType;
    public float speed = 1.5f;
    public float waitTime = 1f;
    public float warnTime = 1f;
    public float reachDistance = 0.5f;

    private Zombie zombie;
    private Transform target;
    private float timer;

    void Start()
    {
        zombie = GameManager.AA.Zombies[(int)zombieType];
        Nino nino = GameManager.AA.Ninos[(int)GameManager.AA.NinoType];
        speed -= speed * nino.NinoProps["SpeedZombie"];
        timer = waitTime + nino.NinoProps["WaitZombie"];
        if (!target)
            target = GameManager.AA.PlayerObject;
    }

    void Update()
    {
        if (GameManager.AA.IsPaused || State == EnemyState.Die)
            return;
        if (!target)
            target = GameManager.AA.PlayerObject;
        if (!target)
            return;

        if (target.position.x - transform.position.x > zombie.DestroyDistance)
        {
            Destroy(gameObject);
            return;
        }

        switch (State)
        {
            case EnemyState.Wait:
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    State = EnemyState.Warn;
                    EnemyStateToAnimation = EnemyStateToAnimation.Attack1;
                    timer = warnTime;
                    target.SendMessage("PlayerCached", null, SendMessageOptions.DontRequireReceiver);
                }
                break;
            case EnemyState.Warn:
                timer -= Time.deltaTime;
                if (timer <= 0)
                    State = EnemyState.Chase;
                break;
            case EnemyState.Chase:
                if (GameManager.AA.IsDead)
                {
                    EnemyStateToAnimation = EnemyStateToAnimation.Idle;
                    break;
                }
                EnemyStateToAnimation = EnemyStateToAnimation.Run;
                Vector3 goal = new Vector3(target.position.x, 0, target.position.z);
                transform.LookAt(goal);
                transform.position = Vector3.MoveTowards(transform.position, goal, Time.deltaTime * speed);
                if (Vector3.Distance(transform.position, goal) <= reachDistance)
                {
                    State = EnemyState.Attack;
                    EnemyStateToAnimation = EnemyStateToAnimation.Attack2;
                    target.SendMessage("Die", 2, SendMessageOptions.DontRequireReceiver);
                }
                break;
        }
    }

    /// <summary>
    /// Takes effect once: counts the kill and removes the zombie after props.y seconds.
    /// </summary>
    void Die(Vector2 props)
    {
        if (State == EnemyState.Die)
            return;
        State = EnemyState.Die;
        EnemyStateToAnimation = EnemyStateToAnimation.Die;
        GameObject.FindGameObjectWithTag("GameController").SendMessage("ZombieKilled", zombieType);
        GetComponent<Collider>().enabled = false;
        Destroy(gameObject, props.y);
    }

    void SetTarget(Transform newTarget)
    {
        target = newTarget;
        if (State == EnemyState.Attack)
            State = EnemyState.Chase;
    }
}
