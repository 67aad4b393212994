/*
 * Freehand tool: the press spawns a kinematic domino at the floor point. Each Move turns it toward
 * the cursor while pinning it in place. Once the cursor is a spacing away, that domino is
 * snapshotted and released, and a new one spawns under the cursor, so the dominoes trail the drag
 * path. End releases the last one and records all of them as one Add state.
 */
using System.Collections.Generic;
using UnityEngine;

//ON CLICK:
// -Create domino at current position

//ON MOVE:
// -Rotate domino towards cursor
// -Check for distance
// -Add new domino when beyond max distance

//ON UP:
// -Release domino (by making it non-kinematic)

public class FreehandCreator : BaseCreator
{
    
    GameObject currentDomino;
    Vector3 currentPosition;

    List<GameObject> dominoes;
    int updateCount;
    /// <summary>
    /// Assigned nowhere here.
    /// </summary>
    Vector3 lastPosition = Vector3.zero;

    public override void Begin()
    {
        // New list per stroke; DominoManager makes a new creator per press anyway.
        dominoes = new List<GameObject>();
        AddDomino();
    }

    public override void Move()
    {
        RotateDomino();
    }

    public override void End()
    {
        Debug.Log("SingleCreator:End()");
        // Only the last domino still needs releasing; earlier ones were released as the drag moved
        // past them.
        currentDomino.GetComponent<DominoScript>().SaveState();
        currentDomino.GetComponent<Rigidbody>().isKinematic = false;

        StateManager.AddState(State.StateType.Add, dominoes);
    }

    void AddDomino()
    {
        Vector3 spawnPosition = DominoManager.CastRay(Input.mousePosition);
        GameObject domino = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Domino"), spawnPosition, Quaternion.identity);
        domino.transform.parent = GameObject.Find("Dominoes").transform;
        currentDomino = domino;
        // Remembered so the domino can be pinned while LookAt turns it.
        currentPosition = currentDomino.transform.position;
        currentDomino.GetComponent<Rigidbody>().isKinematic = true;
        dominoes.Add(domino);
    }

    void RotateDomino()
    {
        // The threshold of 1 skips only the first call; after that the counter resets to 0 and
        // rises back to 1, so every later call acts.
        if (updateCount >= 1)
        {
            Vector3 mousePosition = DominoManager.CastRay(Input.mousePosition);
            currentDomino.transform.LookAt(mousePosition);

            currentDomino.transform.position = currentPosition;

            // Example: with spacing 0.0375, a cursor 0.04 from the current domino releases it and
            // spawns the next one at the cursor.
            if (Vector3.Distance(currentPosition, mousePosition) >= DominoManager.dominoDistance)
            {
                Debug.Log("Adding new domino.");
                currentDomino.GetComponent<DominoScript>().SaveState();
                // Released mid-stroke, after its pose is saved, so it stands under physics while
                // drawing continues.
                currentDomino.GetComponent<Rigidbody>().isKinematic = false;
                AddDomino();
            }

            updateCount = 0;
        }
        updateCount++;
    }

}
