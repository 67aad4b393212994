/*
 * Single tool: the press spawns one kinematic domino at the floor point. While held, every third
 * Move call turns it toward the cursor and pins it to its spawn position. On release its pose is
 * saved, physics is enabled and it is recorded as a one-item Add state.
 */
using System.Collections.Generic;
using UnityEngine;

//ON CLICK:
// -Create domino at current position

//ON MOVE:
// -Rotate domino towards cursor

//ON UP:
// -Release domino (by making it non-kinematic)



public class SingleCreator : BaseCreator
{
    GameObject currentDomino;
    Vector3 currentPosition;
    int updateCount;

    public override void Begin()
    {
        AddDomino();
    }

    public override void Move()
    {
        RotateDomino();
    }



    public override void End()
    {
        Debug.Log("SingleCreator:End()");
        currentDomino.GetComponent<DominoScript>().SaveState();
        currentDomino.GetComponent<Rigidbody>().isKinematic = false;
        List<GameObject> list = new List<GameObject>() { currentDomino };
        StateManager.AddState(State.StateType.Add, list);
    }

    void AddDomino()
    {
        Vector3 spawnPosition = DominoManager.CastRay(Input.mousePosition);
        GameObject domino = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Domino"), spawnPosition, Quaternion.identity);
        domino.transform.parent = GameObject.Find("Dominoes").transform;
        currentDomino = domino;
        // Stored so the domino can be pinned back after LookAt.
        currentPosition = currentDomino.transform.position;
        currentDomino.GetComponent<Rigidbody>().isKinematic = true;
    }

    void RotateDomino()
    {
        // Trace: the counter is 0, 1, 2 on the first three calls, and the fourth acts and resets
        // it. After that every third call acts.
        if (updateCount >= 3)
        {
            Vector3 mousePosition = DominoManager.CastRay(Input.mousePosition);
            currentDomino.transform.LookAt(mousePosition);
            // LookAt changes only rotation; resetting the position keeps the domino at its spawn
            // point.
            currentDomino.transform.position = currentPosition;
            updateCount = 0;
        }
        updateCount++;
    }
}
