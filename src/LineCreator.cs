/*
 * Line tool: the press anchors the start and spawns a kinematic domino. Every third Move call
 * resizes the set to fit the drag length, spaces them evenly from the start toward the cursor and
 * turns each one to face it. On release all are snapshotted, given physics and recorded as one Add
 * state. A LineRenderer shows the dragged segment.
 */
using System.Collections.Generic;
using UnityEngine;

//ON CLICK:
// -Store initial point
// -Add new domino
// -Add new dominoes in linear spacing, facing the end point

//ON UP:
// -Release dominoes (by making them non-kinematic)

public class LineCreator : BaseCreator
{
    LineRenderer lineRenderer;
    List<GameObject> dominoes;
    Vector3 startPosition;
    Vector3 endPosition;
    int updateCount;

    /// <summary>
    /// BaseCreator is not a MonoBehaviour, so Unity never calls this; Begin calls it to set up the
    /// renderer and list.
    /// </summary>
    void Start()
    {
        Debug.Log("LineCreator:Start()");
        lineRenderer = GameObject.Find("Line Renderer").GetComponent<LineRenderer>();
        dominoes = new List<GameObject>();
    }

    void Update()
    {
        
    }

    public override void Begin()
    {
        Debug.Log("LineCreator:Begin()");
        Start();
        startPosition = DominoManager.CastRay(Input.mousePosition);
        AddDomino(startPosition);
    }

    public override void Move()
    {
        //Update at an interval instead, to provide better visual.
        if(updateCount >= 3)
        {
            Debug.Log("LineCreator:Move()");
            Vector3 newPosition = DominoManager.CastRay(Input.mousePosition);
            lineRenderer.SetPositions(new Vector3[] { startPosition, newPosition });

            // Example: a drag of 0.15 with spacing 0.0375 gives 4 + 1 = 5 dominoes; a zero-length
            // drag still gives 1.
            int count = (int)(Vector3.Distance(startPosition, newPosition) / DominoManager.dominoDistance) + 1;
            Debug.Log(string.Format("Count: {0}", count));

            if (count > dominoes.Count)
            {
                while (dominoes.Count != count)
                {
                    // Spawned at the origin; the loop below moves it in the same call.
                    AddDomino(Vector3.zero);
                }
            }

            if (count < dominoes.Count)
            {
                while (dominoes.Count != count)
                {
                    RemoveDomino();
                }
            }

            // With 5 dominoes, each step is a fifth of the drag. Positions fall at 0, 0.2 … 0.8 of
            // the way, so the last sits one step short of the cursor.
            Vector3 space = (newPosition - startPosition) / dominoes.Count;
            for (int i = 0; i < dominoes.Count; i++)
            {
                dominoes[i].transform.position = startPosition + space * i;
                // All face the cursor point, which keeps them in a row along the line.
                dominoes[i].transform.LookAt(newPosition);
            }

            updateCount = 0;
        }
        updateCount++;
    }

    public override void End()
    {
        // Collapsing both points to the origin hides the guide line.
        lineRenderer.SetPositions(new Vector3[] { Vector3.zero, Vector3.zero });
        foreach (GameObject x in dominoes)
        {
            x.GetComponent<DominoScript>().SaveState();
            // Physics is enabled only after SaveState, so the snapshot holds the placed pose.
            x.GetComponent<Rigidbody>().isKinematic = false;
        }
        StateManager.AddState(State.StateType.Add, dominoes);
    }

    void AddDomino(Vector3 point)
    {
        //Instantiate() the domino object at the desired coordinates.
        GameObject domino = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Domino"), point, Quaternion.identity);
        domino.transform.parent = GameObject.Find("Dominoes").transform;
        domino.GetComponent<Rigidbody>().isKinematic = true;
        dominoes.Add(domino);
    }

    void RemoveDomino()
    {
        // Removes from the end, so the remaining dominoes keep their order from the start point.
        GameObject domino = dominoes[dominoes.Count - 1];
        dominoes.RemoveAt(dominoes.Count - 1);
        GameObject.Destroy(domino);
    }

    void AdjustPositions()
    {

    }

}
