/*
 * Controls a traffic car. Cars that have headlights assigned have a one-in-two chance to poll
 * every 0.3 seconds with a forward raycast, switching the lights on, and sometimes honking, while
 * the player is ahead. On trigger contact the car either messages its TouchFunction targets or
 * punches itself and tells an Enemy to die. The honk gate GameManager.AA.LastClaxon is shared by
 * all cars.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Move and touch function to bloq controller
/// </summary>
public class CarController : MonoBehaviour
{
    public TouchFunction[] touchFunctions;
    public Transform[] wheels;
    public GameObject headLigths;
    public LayerMask toViewMask;
    public string touchTargetTag = "Player";

    


    void Start()
    {

        if (Random.value >= .5f && headLigths)
        {

            InvokeRepeating("InFrontObjects", 0, .3f);
        }
    }

    /// <summary>
    /// Each call turns every wheel by 200 degrees per second times the frame time about its local x
    /// axis, so it must be called every frame for a steady spin.
    /// </summary>
    public void RotateWheels(int dir)
    {
        if (wheels.Length == 0)
            return;
        for (int i = 0; i < wheels.Length; i++)
        {
            wheels[i].Rotate(Vector3.right * Time.deltaTime * 200);


        }
    }
    void InFrontObjects()
    {
     
        Vector3 fwd = transform.TransformDirection(Vector3.forward);

        RaycastHit hit;
        // Casts 5 units forward from half a unit above the pivot, against toViewMask layers only.
        if (Physics.Raycast(transform.position + new Vector3(0, 0.5f, 0), fwd, out hit, 5, toViewMask))
        {

            // The player must be more than 2 units away; a closer player or any other hit turns
            // the lights off.
            if (hit.transform.tag == "Player" && Vector3.Distance(transform.position, hit.transform.position) > 2)
            {
                // Honks only if the lights were off before this check and the shared LastClaxon is
                // below zero; setting it to 3 blocks every car's honk until it is lowered below
                // zero again.
                if (!headLigths.activeSelf  &&  GameManager.AA.LastClaxon<0)
                {
                  
                    AudioManager.Play2D("Claxon");
                    GameManager.AA.LastClaxon = 3;
                }
                headLigths.SetActive(true);

            }
            else
            {
                headLigths.SetActive(false);

            }



        }
        else
            headLigths.SetActive(false);

    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == touchTargetTag)

            foreach (TouchFunction touchFunction in touchFunctions)
            {
                if (touchFunction.targetTag != string.Empty && touchFunction.functionName != string.Empty)
                {

                    Vector3 forward = transform.TransformDirection(Vector3.forward);
                    Vector3 direction = other.transform.position - transform.position;
                    float dot = Vector3.Dot(forward, direction);
                    // Sends a fixed 1 as the argument, not functionParameter.
                    GameObject.FindGameObjectWithTag(touchFunction.targetTag).SendMessage(touchFunction.functionName, 1);
                }
            }
        else if (other.tag == "Enemy")
        {
            // This branch pairs with the outer tag test, not the loop: an Enemy-tagged collider
            // makes the car punch 0.25 on z over 0.5 seconds, and Die is sent with (0, 1.5)
            // without requiring a receiver.
            Hashtable hash = new Hashtable();
            hash.Add("z", .25f);
            hash.Add("time", .5f);
            iTween.PunchPosition(gameObject, hash);
            other.gameObject.SendMessage("Die", new Vector2(0, 1.5f), SendMessageOptions.DontRequireReceiver);
        }

    }


}
