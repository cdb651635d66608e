/*
 * Handles trigger contacts for track pieces. When a collider tagged touchTargetTag enters, each
 * TouchFunction entry that has both a target tag and a function name is sent as a message to the
 * first object found with that tag. Score entries are doubled under GameManager.AA.X2Coins and
 * show a floating amount, life entries play a sound and remove the piece, and an optional pooled
 * death effect is spawned.
 */
using UnityEngine;


[System.Serializable]
public class TouchFunction
{
    /// <summary>
    /// Method reached through SendMessage on the target; "ChangeScore" and "AddVida" get extra
    /// handling in BlockController.
    /// </summary>
    public string functionName = "CancelMove";
    /// <summary>
    /// Value sent with the message; for ChangeScore it is doubled while X2Coins is on, so 5 becomes
    /// 10.
    /// </summary>
    public float functionParameter;
    public string targetTag = "Player";
}

/// <summary>
/// Control touch of the line post of the Games
/// These line post can be killing Object or
/// can Destroy Object or
/// can give an extra live
/// </summary>

public class BlockController : MonoBehaviour
{
    public TouchFunction[] touchFunctions;
    internal bool isRemovable;
    public Transform deathEffect;
    public bool isRotable;
    public Transform rotateObject;
    public Transform textCanvas;
    public string touchTargetTag = "Player";

    // Update is called once per frame
    void Update()
    {
        // Spins rotateObject at 100 degrees per second about its up axis, independent of frame
        // rate through deltaTime.
        if (isRotable)
            rotateObject.Rotate(Vector3.up * Time.deltaTime * 100);
    }






    void OnTriggerEnter(Collider other)
    {
        if (other.tag == touchTargetTag)
        {
            foreach (TouchFunction touchFunction in touchFunctions)
            {
                // Entries whose tag or function name is empty are skipped entirely, including the
                // death effect.
                if (touchFunction.targetTag != string.Empty && touchFunction.functionName != string.Empty)
                {
                    if (touchFunction.functionName == "ChangeScore")
                    {
                        GameObject.FindGameObjectWithTag(touchFunction.targetTag).SendMessage(touchFunction.functionName, GameManager.AA.X2Coins ? touchFunction.functionParameter * 2 : touchFunction.functionParameter);
                        ShowText(GameManager.AA.X2Coins ? touchFunction.functionParameter * 2 : touchFunction.functionParameter);
                    }
                    else
                        if (touchFunction.functionName == "AddVida")
                        {
                            GameObject.FindGameObjectWithTag(touchFunction.targetTag).SendMessage(touchFunction.functionName, touchFunction.functionParameter); AddVida();
                        }
                    else
                        GameObject.FindGameObjectWithTag(touchFunction.targetTag).SendMessage(touchFunction.functionName, touchFunction.functionParameter);
                    // Sits inside the loop, so one effect is spawned from the "Particles" pool per
                    // qualifying entry, each destroyed after one second.
                    if (deathEffect)

                        Destroy(PoolManager.Pools["Particles"].Spawn(deathEffect.name, transform.position, Quaternion.identity).gameObject, 1);

                }
            }

        }

    }
    void AddVida()
    {
        AudioManager.Play2D("Vida");
        // Removes the piece at once, unlike ShowText, which waits one second.
        Destroy(gameObject);

    }

    void ShowText(float amount)
    {
        AudioManager.Play2D("Kopek");
        // Hides the spinning model, then parents a copy of textCanvas one unit above the piece at
        // 0.01 scale, writes the amount and destroys the whole piece, text included, after one
        // second.
        rotateObject.gameObject.SetActive(false);
        Transform canvas = Instantiate(textCanvas) as Transform;
        canvas.parent = transform;
        canvas.localPosition = new Vector3(0, 1, 0);
        canvas.localScale = new Vector3(0.01f, 0.01f, 1);
        canvas.GetComponentInChildren<UnityEngine.UI.Text>().text = amount + string.Empty;
        Destroy(gameObject,1);

    }

}
