/*
 * Each frame turns this object to face the MainCamera-tagged camera, found once in Awake.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{

    private Transform _camera;

    void Awake()
    {

        _camera = GameObject.FindGameObjectWithTag("MainCamera").transform;
    }
    void Update()
    {
        transform.LookAt(_camera.position);
    }
}
