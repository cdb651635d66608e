/*
 * Holds an enemy's gameplay data (health, name, type, state, turn count and several combat flags)
 * behind get/set properties that other components read and write. Health is the only property with
 * logic of its own: reading it clamps it at zero. In development builds, pressing A sets the
 * animation state to Run.
 */
using UnityEngine;

public class EnemyBehavoiur : MonoBehaviour
{

    #region Properties

    public float Health
    {
        get
        {
            // The setter stores any value unchecked, and the getter clamps and writes back. For
            // example, after Health = -3 the next read returns 0 and the field becomes 0. The
            // upper bound is infinity, so only negative values are changed.
            health = Mathf.Clamp(health, 0, float.PositiveInfinity);
            return health;
        }
        set
        {
            health = value;
        }
    }

    public string EnemyName
    {
        get
        {
            return enemyName;
        }
        set
        {
            enemyName = value;
        }
    }

    public EnemyState State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
        }
    }

    public EnemyStateToAnimation EnemyStateToAnimation
    {
        get
        {
            return enemyStateToAnimation;
        }
        set
        {
            enemyStateToAnimation = value;
        }
    }

    public int Turns
    {
        get
        {
            return turns;
        }
        set
        {
            turns = value;
        }
    }

    public bool Fighting
    {
        get
        {
            return fighting;
        }
        set
        {
            fighting = value;
        }
    }

    public bool AtackDone
    {
        get
        {
            return atackDone;
        }
        set
        {
            atackDone = value;
        }
    }

    public bool Attack
    {
        get
        {
            return attack;
        }
        set
        {
            attack = value;
        }
    }

    public bool Rotating
    {
        get
        {
            return rotating;
        }
        set
        {
            rotating = value;
        }
    }

    public bool UnderBombeffect
    {
        get
        {
            return underBombeffect;
        }
        set
        {
            underBombeffect = value;
        }
    }

    public bool DeathGarrote
    {
        get { return deathGarrote; }
        set { deathGarrote = value; }
    }
    #endregion

    /// <summary>
    /// Serialized so that the starting value of 10 can be set per instance in the inspector.
    /// </summary>
    [SerializeField]
    private float health = 10;
    [SerializeField]
    private Enemies enemyType;
    public Enemies EnemyType
    {
        get { return enemyType; }
        set { enemyType = value; }
    }

    public Characters character;
    private string enemyName = "Enemy";
    /// <summary>
    /// state and enemyStateToAnimation are public but hidden from the inspector, so they are set
    /// from code, either directly or through the State and EnemyStateToAnimation properties.
    /// </summary>
    [HideInInspector]
    public EnemyState state;
    [HideInInspector]
    public EnemyStateToAnimation enemyStateToAnimation;

    private int turns;
    private bool fighting;
    private bool atackDone;
    private bool attack;
    private bool underBombeffect;
    private bool rotating;
    Animator animator;
    bool deathGarrote;
    void Update()
    {
        // Debug.isDebugBuild is true in the editor and in development builds, so release players
        // never get this key shortcut.
        if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.A))
        {
            EnemyStateToAnimation = global::EnemyStateToAnimation.Run;
        }
    }
}
