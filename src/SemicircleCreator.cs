using System.Collections.Generic;
using UnityEngine;


//ON CLICK:
// -Store initial point (dragged from circle center to circumference)
// -Add new domino
// -Move domino to point and rotate towards center
// -Add new dominoes in circlular spacing
//  -Wrap dominoes along circle shape


//ON UP:
// -Release dominoes (by making them non-kinematic)

public class SemicircleCreator : BaseCreator
{
    LineRenderer lineRenderer;
    List<GameObject> dominoes;
    Vector3 startPosition;
    Vector3 endPosition;
    int updateCount;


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
        Start();
        startPosition = DominoManager.CastRay(Input.mousePosition);
        AddDomino(startPosition);
    }

    public override void Move()
    {
        //Update at an interval instead, to provide better visual.
        if(updateCount >= 3)
        {
            Vector3 newPosition = DominoManager.CastRay(Input.mousePosition);
            lineRenderer.SetPositions(new Vector3[] { startPosition, newPosition });

            // The drag length is used as the radius.
            float length = Vector3.Distance(startPosition, newPosition);

            //Circumference = PI * d;
            int count = (int)(Mathf.PI * 1 * length / DominoManager.dominoDistance) + 1;
            Debug.Log(string.Format("Count: {0}", count));

            if (count > dominoes.Count)
            {
                while (dominoes.Count != count)
                {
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

            // The arc spans 180 degrees, starting in the direction of the drag.
            float angle = 180f / dominoes.Count;
            float startAngle = Mathf.Atan2(newPosition.z - startPosition.z, newPosition.x - startPosition.x) * Mathf.Rad2Deg;
            for (int i = 0; i < dominoes.Count; i++)
            {
                // The arc is centred on the press point, the same as the full circle.
                float x = Mathf.Cos(Mathf.Deg2Rad * (startAngle + angle * i)) * length + startPosition.x;
                float z = Mathf.Sin(Mathf.Deg2Rad * (startAngle + angle * i)) * length + startPosition.z;

                dominoes[i].transform.position = new Vector3(x, DominoManager.dominoY, z);
                dominoes[i].transform.eulerAngles = new Vector3(0, -startAngle - angle * i, 0);
            }

            updateCount = 0;
        }
        updateCount++;
    }

    public override void End()
    {
        lineRenderer.SetPositions(new Vector3[] { Vector3.zero, Vector3.zero });
        foreach(GameObject x in dominoes)
        {
            // Save before releasing physics so undo restores the placed pose.
            x.GetComponent<DominoScript>().SaveState();
            x.GetComponent<Rigidbody>().isKinematic = false;
        }

        StateManager.AddState(State.StateType.Add, dominoes);
    }

    void AddDomino(Vector3 point)
    {
        GameObject domino = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Domino"), point, Quaternion.identity);
        domino.transform.parent = GameObject.Find("Dominoes").transform;
        // Kinematic while dragging so the domino does not fall.
        domino.GetComponent<Rigidbody>().isKinematic = true;
        dominoes.Add(domino);
    }

    void RemoveDomino()
    {
        GameObject domino = dominoes[dominoes.Count - 1];
        dominoes.RemoveAt(dominoes.Count - 1);
        GameObject.Destroy(domino);
    }

    void AdjustPositions()
    {

    }

}
