/*
 * On Awake, adds the world z of every BlockController in this lane, rounded to whole units, to
 * obstaclesPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class LaneProps : MonoBehaviour
{
    public List<int> obstaclesPosition;

    void Awake()
    {

        BlockController[] blocks = GetComponentsInChildren<BlockController>();

        foreach (BlockController block in blocks)
        {
            obstaclesPosition.Add(Mathf.RoundToInt(block.transform.position.z));
        }


    }

}
