using UnityEngine;

/// <summary>
/// Tap controls: a tap in the top third of the screen steps the player forward, in the bottom third
/// backward, and in the middle band left or right by the side of the screen.
/// </summary>
public class TapManager : MonoBehaviour
{
    void Update()
    {
        if (!Input.GetMouseButtonDown(0) || GameManager.AA.IsPaused || !GameManager.AA.PlayerObject)
            return;

        Vector3 tap = Input.mousePosition;
        string direction;
        if (tap.y > Screen.height * 2 / 3f)
            direction = "forward";
        else if (tap.y < Screen.height / 3f)
            direction = "backward";
        else
            direction = tap.x < Screen.width / 2f ? "left" : "right";
        GameManager.AA.PlayerObject.SendMessage("Move", direction, SendMessageOptions.DontRequireReceiver);
    }
}
