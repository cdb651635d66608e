/*
 * Eases the object's rotation toward an orientation derived from the device accelerometer every
 * frame. Awake records the starting acceleration, Update slerps toward the tilt target, and Start
 * freezes any Rigidbody's rotation so physics does not turn the object against that easing.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour
{

    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float sensitivityX = 15F;
    public float sensitivityY = 15F;

    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;
    float rotationY = 0F;
    float rotationX = 0F;

    float accelerationX = 0f;
    float accelerationY = 0f;

    float initX = 0;
    float initY = 0;

    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }

    void Awake()
    {
        initX = Input.acceleration.x;
        initY = Input.acceleration.y;

        accelerationX = Input.acceleration.x;
        accelerationY = Input.acceleration.y;
    }

    float time = 0;
    void Update()
    {
        // The target pitch is acceleration.y × 1.2° and the target yaw is −acceleration.x × 3.2°,
        // with roll 0; for example, x = 0.5 gives a yaw of −1.6°. Slerp with deltaTime × 5 covers
        // about 8% of the remaining angle per frame at 60 fps.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler((Input.acceleration.y) * 1.2f,
                                                                                                                  -Input.acceleration.x * 3.2f
                                                                                                                                , 0)
                                                                                                                                , Time.deltaTime * 5);
    }

    Hashtable args = new Hashtable();
    void Start()
    {
        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;
    }
}
