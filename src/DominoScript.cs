/*
 * Per-domino behaviour: caches the Rigidbody, keeps a DominoState snapshot and a colour index.
 * SaveState copies the transform and colour; LoadState restores them and stops motion. Collisions
 * trigger the shared domino sound, and dominoes that fall below y = −10 destroy themselves.
 */
using UnityEngine;

public class DominoScript : MonoBehaviour
{
    public Rigidbody rb;
    DominoState state;
    /// <summary>
    /// −1 means no colour assigned yet.
    /// </summary>
    int color = -1;
    public int startColor = -1;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // SaveState may already have created the state before Start runs.
        if (state == null)
        {
            state = new DominoState();
        }

        // Only unset dominoes take the currently selected colour; one coloured earlier keeps its
        // colour.
        if (color == -1)
        {
            SetColor();
        }

        SaveState();
    }

    // Update is called once per frame
    void Update()
    {
        if(transform.position.y < -10)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        DominoManager.PlayDominoSound();

    }

    public DominoState GetState()
    {
        return state;
    }

    public void SaveState()
    {
        if (state == null)
        {
            state = new DominoState();
        }

        state.position = transform.position;
        state.eulerAngles = transform.eulerAngles;
        state.color = color;
    }

    public void LoadState()
    {
        // Velocities are cleared so a restored domino does not keep moving from before.
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        transform.position = state.position;
        transform.eulerAngles = state.eulerAngles;
        color = state.color;
        SetColor(color);
    }

    public void Topple()
    {
        
    }

    public int GetColor()
    {
        return color;
    }

    public void SetColor()
    {
        if(DominoManager.dm == null)
        {
            return;
        }
        //By default, will use the selected color.
        GetComponent<MeshRenderer>().material = DominoManager.dm.uiManager.cm.GetSelectedMaterial();
        color = DominoManager.dm.uiManager.cm.selectedColor;
    }

    public void SetColor(int i)
    {
        // Valid indices are 1 to the number of materials; 0 and −1 leave colour and material
        // unchanged.
        if(i < 1 || i > DominoManager.dm.uiManager.cm.dominoMaterials.Length)
        {
            return;
        }
        color = i;
        GetComponent<MeshRenderer>().material = DominoManager.dm.uiManager.cm.GetMaterial(i);
    }
}
