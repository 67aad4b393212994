/*
 * Once Move records the start, the toppler slides along its local forward axis at speed units per
 * second. After it travels more than maxDistance it parks at (0, 10, 0). With 0.05 and 0.03, each
 * push lasts about 0.6 s.
 */
using UnityEngine;

public class TopplerScript : MonoBehaviour
{
    Rigidbody rb;
    Vector3 startPosition;
    bool move;
    float maxDistance = 0.03f;
    float speed = .05f;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (move)
        {
            transform.Translate(Vector3.forward * Time.deltaTime * speed);
            if(Vector3.Distance(startPosition, transform.position) > maxDistance)
            {
                move = false;
                // Parked well above the scene, clear of the dominoes until the next Move places it
                // again.
                transform.position = new Vector3(0, 10, 0);
            }
        }
    }

    public void Move()
    {
        move = true;
        startPosition = transform.position;
    }
}
