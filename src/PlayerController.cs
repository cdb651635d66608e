/*
 * Drives a player piece that steps one grid tile at a time and can die in several ways. Update
 * reads the input axes, and Move picks a rounded target tile and sets isMoving; later Updates
 * slide the transform there with MoveTowards until it arrives. Collision callbacks track which
 * ground pieces are touched and what surface lies underfoot, and losing all ground starts Fall.
 * Step progress and game over are reported to the GameController-tagged object through
 * SendMessage, and GameManager.AA.IsDead gates Update. Die(Vector2) hides the object instead of
 * destroying it, so Reborn can reuse it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour
{


    #region Properties
    public PlayerStateToAnimation PlayerStateToAnimation
    {
        get { return playerStateToAnimation; }
        set { playerStateToAnimation = value; }
    }
    #endregion
    [HideInInspector]
    public PlayerStateToAnimation playerStateToAnimation;

    public float speed = 0.1f;

    public int stepsBackward = 2;

    [HideInInspector]
    public bool dead;

    #region Properties
    public bool IsDead
    {
        get
        {
            return dead;
        }
        set
        {
            dead = value;
        }
    }

 

    public NinoType NinoType
    {
        get
        {
            return ninoType;
        }
        set
        {
            ninoType = value;
        }
    }
    #endregion

    public NinoType ninoType;

   

    internal Transform thisTransform;
    internal GameObject gameController;
    internal bool isMoving;
    /// <summary>
    /// The largest x the player has stepped forward to. Forward steps count as progress only when
    /// they pass it, and backward steps may not go more than stepsBackward below it.
    /// </summary>
    internal float lastForwardPosition = -1;
    internal Vector3 previousPosition;
    /// <summary>
    /// The tile the player is sliding toward; Update treats a position equal to it as arrival.
    /// </summary>
    internal Vector3 targetPosition;

    public GameObject poshi;
    public Transform[] deathEffect;

    /// <summary>
    /// While this is positive, Update counts it down and Move refuses to start a step.
    /// </summary>
    public float moveDelay;

    /// <summary>
    /// Surface code set by OnCollisionStay (0 for GroundGrass, 1 for Pista, 2 for Collider) and
    /// sent along with AddStep.
    /// </summary>
    int stepType;


    public GameObject warningIcon;
    /// <summary>
    /// Seconds left before Idle2 is set; it resets to 5 whenever the player moves or Idle2 is set.
    /// </summary>
    private float lastMoveTime = 5f;

    Renderer _renderer;

    void Start()
    {
        warningIcon.SetActive(false);
        thisTransform = transform;

        targetPosition = thisTransform.position;
        lastForwardPosition = targetPosition.x;

        gameController = GameObject.FindGameObjectWithTag("GameController");

        // Speed is in units per second for MoveTowards. For example, a prop value of 1 gives 1.3,
        // so one tile takes about 0.77 s.
        speed = GameManager.AA.Ninos[(int)ninoType].NinoProps["Speed"] + 0.3f;
    }

    /// <summary>
    /// Fades the alpha of the material on the Renderer found by GetComponentInChildren between 1
    /// and 0.6 for 5 seconds, one step per frame. direccion chooses between fading out and fading
    /// back in. speed starts at 0.5 alpha per second and grows by 0.1 every second, so the pulses
    /// quicken. Alpha is forced back to 1 at the end.
    /// </summary>
    IEnumerator MaterialBlink()
    {
        Material mat = GetComponentInChildren<Renderer>().material;
        float t = 5;
        float speed = 0.5f;

        bool direccion = true;

        Color color = new Color(mat.color.r, mat.color.g, mat.color.b, 1);
        while(t >= 0)
        {
            if (mat.color.a > 0.6f && direccion)
            {
                color.a -= Time.deltaTime * speed;
                if (color.a <= 0.6f)
                    direccion = false;
            }
            else
            {
                color.a += Time.deltaTime * speed;
                if (color.a >= 1)
                    direccion = true;
            }
            mat.color = color;

            t -= Time.deltaTime;
            speed += Time.deltaTime * 0.1f;

            yield return null;
        }
        color.a = 1;
        mat.color = color;
    }

    /// <summary>
    /// Undoes Die(Vector2). It clears the dead flag, unparents and resets the transform, and sets
    /// both targetPosition and lastForwardPosition to the new spot so progress counts from there.
    /// It then empties the ground set and re-enables the object, its collider and gravity.
    /// </summary>
    public void Reborn(Vector3 newPlayerPosition)
    {
        isMoving = false;
        GameManager.AA.IsDead = false;

        thisTransform.parent = null;
        thisTransform.position = newPlayerPosition;
        thisTransform.rotation = Quaternion.identity;
        thisTransform.localScale = Vector3.one;

        targetPosition = thisTransform.position;
        lastForwardPosition = targetPosition.x;

        isGrounded = true;
        _grounds.Clear();
        gameObject.SetActive(true);
        GetComponent<Collider>().enabled = true;
        GetComponent<Rigidbody>().useGravity = true;
    }

    #region Actions

    /// <summary>
    /// Reports game over with the current position, spawns the effect from the Particles pool by
    /// the prefab's name, plays a sound for types 1 and 2, and destroys the object. With an empty
    /// deathEffect array nothing is spawned and the object stays.
    /// </summary>
    private void Die(int deathType)
    {
        gameController.SendMessage("GameOver", thisTransform.position);
        GameManager.AA.IsDead = true;
        if (deathEffect.Length > 0)
        {
            PoolManager.Pools["Particles"].Spawn(deathEffect[deathType].name, thisTransform.position, thisTransform.rotation);

            if (deathType == 1)
            {
                AudioManager.Play2D("NinoSquish");
            }

            if (deathType == 2)
            {
                AudioManager.Play2D("NinoDie");
            }

            Destroy(gameObject);
        }
    }

    private void Move(string moveDirection)
    {
        // Only one step can start at a time: isMoving stays true until Update sees the player
        // reach targetPosition.
        if (!isMoving && moveDelay <= 0)
        {
            isMoving = true;
            
            // The spawned poshi instance removes itself after 0.6 s.
            Destroy(Instantiate(poshi, thisTransform.position, Quaternion.identity), 0.6f);
            AudioManager.Play2D("NinoRun");

            switch (moveDirection.ToLower())
            {
                case "forward":
                    thisTransform.eulerAngles = new Vector3();
                    targetPosition = thisTransform.position + new Vector3(1.0f, 0, 0);
                    // Rounding snaps the target to the grid: from (3.02, 0.1, -1.98) the target
                    // becomes (4, 0, -2).
                    targetPosition.x = Mathf.Round(targetPosition.x);
                    targetPosition.y = 0;
                    targetPosition.z = Mathf.Round(targetPosition.z);
                    previousPosition = thisTransform.position;
                    // Only new ground counts as progress. With lastForwardPosition at 3, a step to
                    // 4 sends AddStep and moves the mark, while stepping back up to 3 after a
                    // retreat sends NoMove.
                    if (lastForwardPosition < targetPosition.x)
                    {
                        gameController.SendMessage("AddStep", stepType, SendMessageOptions.DontRequireReceiver);
                        lastForwardPosition = targetPosition.x;
                    }
                    else
                    {
                        gameController.SendMessage("NoMove", SendMessageOptions.DontRequireReceiver);
                    }
                    thisTransform.parent = null;
                    break;

                case "backward":
                    thisTransform.eulerAngles = new Vector3() { y = 180 };
                    previousPosition = thisTransform.position;
                    // Backward steps are capped. With lastForwardPosition 5 and stepsBackward 2, a
                    // player at x 4 may move to 3, but at x 3 the test 5 < 5 fails, so the target
                    // is kept and the player only turns around.
                    if (lastForwardPosition < thisTransform.position.x + stepsBackward)
                    {
                        targetPosition = thisTransform.position + new Vector3(-1.0f, 0, 0);
                        targetPosition.x = Mathf.Round(targetPosition.x);
                        targetPosition.y = 0;
                        targetPosition.z = Mathf.Round(targetPosition.z);
                        gameController.SendMessage("NoMove", SendMessageOptions.DontRequireReceiver);
                    }
                    break;

                case "right":
                    thisTransform.eulerAngles = new Vector3() { y = 90 };
                    previousPosition = thisTransform.position;
                    // Right and left move along z, right by −1 and left by +1; neither one affects
                    // step counting.
                    targetPosition = thisTransform.position + new Vector3(0, 0, -1.0f);
                    targetPosition.x = Mathf.Round(targetPosition.x);
                    targetPosition.y = 0;
                    targetPosition.z = Mathf.Round(targetPosition.z);
                    break;

                case "left":
                    thisTransform.eulerAngles = new Vector3() { y = -90 };
                    previousPosition = thisTransform.position;
                    targetPosition = thisTransform.position + new Vector3(0, 0, 1.0f);
                    targetPosition.x = Mathf.Round(targetPosition.x);
                    targetPosition.y = 0;
                    targetPosition.z = Mathf.Round(targetPosition.z);
                    break;

                default:
                    thisTransform.eulerAngles = new Vector3();
                    targetPosition = thisTransform.position + new Vector3(1.0f, 0, 0);
                    targetPosition.Normalize();
                    previousPosition = thisTransform.position;
                    break;
            }
        }
    }

    /// <summary>
    /// Sends the player back toward the tile it left and blocks new steps for moveDelayTime
    /// seconds.
    /// </summary>
    private void CancelMove(float moveDelayTime)
    {
        targetPosition = previousPosition;
        moveDelay = moveDelayTime;
    }

    private void Fall(int fallDistance)
    {
        // Marks the player dead at once, so Update stops handling input and does not call Fall
        // again while the coroutine runs.
        GameManager.AA.IsDead = true;
        AudioManager.Play2D("NinoFall");
        StartCoroutine(_Fall(fallDistance));
    }

    IEnumerator _Fall(int fallDistance)
    {
        while (true)
        {
            // Sinks at 5 units per second until y reaches fallDistance; falling from y 0 to −1
            // takes about 0.2 s, and then Die(0) runs.
            if (transform.position.y > fallDistance)
            {
                transform.position -= new Vector3(0f, Time.deltaTime*5, 0f);
            }
            else
            {
                
                break;
            }
            yield return null;
        }
        Die(0);
    }

    private void PlayerCached()
    {
        // Update turns this icon toward the main camera every frame while it is active.
        warningIcon.SetActive(true);
        AudioManager.Play2D("NinoCached");
    }
    #endregion

    #region Effects

    private void Die(Vector2 props)
    {
        // props.x, floored, selects the deathEffect entry, and props.y is the delay before that
        // effect appears; GameOver receives props.y + 1. Gravity and the collider are switched off
        // so the body stays in place during the delay.
        gameController.SendMessage("GameOver", props.y+1);
        GameManager.AA.IsDead = true;
        StartCoroutine(PlayEffects(Mathf.FloorToInt(props.x), props.y));
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Collider>().enabled = false;
    }

    IEnumerator PlayEffects(int deathType, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (deathEffect.Length > 0)
            Instantiate(deathEffect[deathType], thisTransform.position, thisTransform.rotation);
        // The object is deactivated rather than destroyed, so Reborn can bring it back.
        gameObject.SetActive(false);
    }

    bool isGrounded = true;
    Transform _overTruck;
    // The ground pieces touched now; leaving one clears isGrounded only when none is left.
    HashSet<Transform> _grounds = new HashSet<Transform>();
    private void OnCollisionEnter(Collision col)
    {
        string objectName = col.transform.name;

        // Ground is recognised by object name: any name containing GroundGrass, Pista or Collider
        // counts.
        if(objectName.Contains("GroundGrass") || objectName.Contains("Pista") || objectName.Contains("Collider"))
        {
            isGrounded = true;
            _grounds.Add(col.transform);

            // A Collider piece is recorded so that Update can parent the idle player to that
            // piece's parent.
            if (objectName.Contains("Collider"))
                _overTruck = col.transform;
        }
    }

    private void OnCollisionExit(Collision col)
    {
        string objectName = col.transform.name;
        if (objectName.Contains("GroundGrass") || objectName.Contains("Pista") || objectName.Contains("Collider"))
        {
            _grounds.Remove(col.transform);
            isGrounded = _grounds.Count > 0;
            // _overTruck is cleared on leaving any ground piece; OnCollisionStay sets it again on
            // the next physics step if the player is still on a Collider piece.
            _overTruck = null;
        }
    }

    /// <summary>
    /// Runs on every physics step while touching, refreshing the ground set and the surface type.
    /// Collider wins when a name contains more than one keyword.
    /// </summary>
    private void OnCollisionStay(Collision col)
    {
        string objectName = col.transform.name;

        if (objectName.Contains("GroundGrass") || objectName.Contains("Pista") || objectName.Contains("Collider"))
        {
            isGrounded = true;
            _grounds.Add(col.transform);

            if (objectName.Contains("Collider"))
            {
                stepType = 2;
                _overTruck = col.transform;
            }
            else if (objectName.Contains("GroundGrass"))
            {
                stepType = 0;
                _overTruck = null;
            }
            else if(objectName.Contains("Pista"))
            {
                stepType = 1;
                _overTruck = null;
            }
        }
    }
    #endregion

    private void Update()
    {
        if (GameManager.AA.IsPaused)
        {
            // Clearing isMoving means that after unpausing, input is read again instead of the
            // slide toward the old target continuing.
            isMoving = false;
            return;
        }

        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.D))
            Die(1);

        if (warningIcon && warningIcon.activeSelf)
        {
            warningIcon.transform.LookAt(Camera.main.transform);
        }


        // A dead player gets no input or movement; Reborn clears the flag.
        if (GameManager.AA.IsDead)
        {
            PlayerStateToAnimation = global::PlayerStateToAnimation.Idle;
            return;
        }
        if (!isGrounded)
        {
            // Fall sets IsDead, so this branch runs only once: on the next frame Update returns
            // above.
            Fall(-1);
            Debug.LogError("Player no grounded");
        }

        #region Input
        lastMoveTime -= Time.deltaTime;

        if (moveDelay > 0)
        {
            moveDelay -= Time.deltaTime;
        }
        // A Time.timeScale of 0 also blocks new steps.
        if (!isMoving && moveDelay <= 0 && Time.timeScale > 0)
        {
            // Each axis is acted on only when the other is zero, so diagonal input is ignored and
            // at most one Move starts per frame.
            if (Input.GetAxisRaw("Vertical") == 0)
            {
                if (Input.GetAxisRaw("Horizontal") > 0)
                {
                    Move("right");
                }
                if (Input.GetAxisRaw("Horizontal") < 0)
                {
                    Move("left");
                }
            }
            if (Input.GetAxisRaw("Horizontal") == 0)
            {
                if (Input.GetAxisRaw("Vertical") > 0)
                {
                    Move("forward");
                }
                if (Input.GetAxisRaw("Vertical") < 0)
                {
                    Move("backward");
                }
            }
            // After 5 seconds standing still, Idle2 is set for one frame and the timer restarts.
            if (lastMoveTime <= 0)
            {
                PlayerStateToAnimation = global::PlayerStateToAnimation.Idle2;
                lastMoveTime = 5f;
            }
            else
            {
                PlayerStateToAnimation = global::PlayerStateToAnimation.Idle;
            }

            // Parenting to the Collider piece's parent keeps the idle player riding along with it;
            // starting a step unparents the player again.
            if(_overTruck)
            {
                thisTransform.parent = _overTruck.parent;
            }
            else
            {
                thisTransform.parent = null;
            }
        }
        else if (thisTransform.position != targetPosition)
        {
            thisTransform.parent = null;

            // The rigidbody is made non-kinematic, and MoveTowards lands exactly on
            // targetPosition, so the else branch below ends the step.
            GetComponent<Rigidbody>().isKinematic = false;
            PlayerStateToAnimation = global::PlayerStateToAnimation.Run;
            thisTransform.position = Vector3.MoveTowards(thisTransform.position, targetPosition, Time.deltaTime * speed);
            lastMoveTime = 5f;
        }
        else
        {
            // The player has arrived, so Move may run again on the next frame.
            isMoving = false;
        }
        #endregion
    }
}
