using UnityEngine;

/// <summary>
/// Swipe controls: a swipe steps the player that way, a tap steps it forward. Touches are read as the
/// mouse button and position.
/// </summary>
public class SwipeManager : MonoBehaviour
{
    public float minSwipeDistance = 50f;

    private Vector3 startPosition;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
            startPosition = Input.mousePosition;

        if (!Input.GetMouseButtonUp(0) || GameManager.AA.IsPaused || !GameManager.AA.PlayerObject)
            return;

        Vector3 swipe = Input.mousePosition - startPosition;
        string direction = "forward";
        if (swipe.magnitude >= minSwipeDistance)
        {
            if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
                direction = swipe.x > 0 ? "right" : "left";
            else
                direction = swipe.y > 0 ? "forward" : "backward";
        }
        GameManager.AA.PlayerObject.SendMessage("Move", direction, SendMessageOptions.DontRequireReceiver);
    }
}
