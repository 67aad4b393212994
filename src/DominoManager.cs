/*
 * Scene controller for the dominoes. Start registers the static dm instance, loads the spacing
 * setting and snapshots existing dominoes. Each frame, input not over the UI goes to the topple,
 * select or creator handler for the current tool. For creator tools, a new BaseCreator is made per
 * press and driven through Begin, Move and End. The static ray helpers and sound methods are
 * shared with the creators and DominoScript. RefreshInfo shows the active count and, for
 * non-premium users, trims dominoes past maxDominoes, with a delayed recount through
 * RefreshUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

public class DominoManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start; the static sound methods and DominoScript.SetColor reach the audio source and
    /// UIManager through it.
    /// </summary>
    public static DominoManager dm;
    /// <summary>
    /// Index into placeObjects and the thumbnail camera positions; copied into saved creation info.
    /// </summary>
    public static int place = 0;
    /// <summary>
    /// Limit applied by RefreshInfo(true) to users who are not premium.
    /// </summary>
    public static int maxDominoes = 1000;
    /// <summary>
    /// Height that CastRay flattens every hit to; the circle tool places dominoes at this height.
    /// </summary>
    public static float dominoY = .032f;
    /// <summary>
    /// Spacing used by every creator to decide how many dominoes fit; Start replaces it with the
    /// stored "domino_distance" preference.
    /// </summary>
    public static float dominoDistance = .0375f;
    public UIManager uiManager;
    AudioSource audioSource;
    public AudioClip[] dominoSounds;
    public AudioClip clickSound;
    public GameObject thumbnailCamera;
    public GameObject dominoesObject;
    public GameObject[] placeObjects;
    /// <summary>
    /// Time.time of the last domino sound, for the 0.05 s throttle.
    /// </summary>
    float lastSound;
    Enums.Tools toolType;
    /// <summary>
    /// Creator for the current press; null when the press missed the floor or the tool makes no
    /// dominoes.
    /// </summary>
    BaseCreator baseCreator;
    public GameObject selectedDomino;
    /// <summary>
    /// Used only by CreatorUpdateMobile: doTouch asks for a touch to start, and hasTouch marks that
    /// Begin has run.
    /// </summary>
    bool hasTouch;
    bool doTouch;
    float touchTime;
    /// <summary>
    /// Shared by MoveDomino and RotateDomino, so dragging acts only on every third held frame.
    /// </summary>
    int updateCount;
    /// <summary>
    /// refreshCount counts frames after doRefresh is raised, then RefreshUpdate recounts.
    /// </summary>
    int refreshCount;
    bool doRefresh;

    // Start is called before the first frame update
    void Start()
    {
        // Must be set before dominoes colour themselves; DominoScript.SetColor() returns early
        // while dm is null.
        dm = this;
        audioSource = GetComponent<AudioSource>();
        
        dominoDistance = PlayerPrefs.GetFloat("domino_distance", .0375f);

        // No warning or trimming at startup, only the info text.
        RefreshInfo(false);

        StartDominoes();
    }

    public void StartDominoes()
    {
        // Requires every child of dominoesObject to carry a DominoScript.
        foreach (Transform child in dominoesObject.transform)
        {
            DominoScript x = child.GetComponent<DominoScript>();
            // −1 means no starting colour, so the domino keeps its current material.
            if (x.startColor != -1)
            {
                x.SetColor(x.startColor);
            }
            // Snapshot the loaded pose so a later LoadState returns to it.
            x.SaveState();
        }
    }


    public void SwitchPlaces(int n)
    {
        place = n;
        // Exactly one place object stays active: the one at index n.
        for(int i = 0; i < placeObjects.Length; i++)
        {
            if(n == i)
            {
                placeObjects[i].SetActive(true);
            }
            else
            {
                placeObjects[i].SetActive(false);
            }
        }

        // Only three entries exist, so n must be 0 to 2 here.
        Vector3[] camPositions = {new Vector3(0,3.264f,-5.029f), new Vector3(0,4.51f,-9.19f),new Vector3(0, 6.26f, -14) };

        thumbnailCamera.transform.position = camPositions[n];

    }

    // Update is called once per frame
    void Update()
    {
        // Input is skipped while over the UI, but RefreshUpdate below still runs so a pending
        // recount is not held back.
        if (!UIManager.IsOverUI())
        {

            if (toolType == Enums.Tools.Topple)
            {
                TopplerUpdate();
            }
            else if (toolType == Enums.Tools.Select)
            {
                SelectUpdate();
            }
            else
            {
                // Single, Freehand, Line, Semicircle and Circle reach this branch, along with
                // Semicircle2, which gets no creator.
                CreatorUpdate();
            }
        }
        RefreshUpdate();
    }

    void RefreshUpdate()
    {
        //Because there can be a delay between certain actions
        //(such as Delete All Dominoes), its necessary to 
        //automatically refresh the count after some time.
        //"doRefresh" bool will toggle after RemoveExcess() is used.
        //as this can happen after a state is gained or lost,
        //which would change the domino count.
        if (doRefresh)
        {
            // Trace: the counter rises 0, 1, 2, 3 and the recount fires on the fourth frame. It is
            // then reset and incremented to 1, so the next raise fires on the third frame.
            if (refreshCount > 2)
            {
                RefreshInfo(false);
                refreshCount = 0;
                doRefresh = false;
            }
            refreshCount++;
        }
    }

    void SelectUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A new selection is taken only when no Move or Rotate mode is open in the context
            // panel.
            if (uiManager.contextType == UIManager.ContextType.None)
            {
                GameObject x = CastRayDomino(Input.mousePosition);
                if (x != null)
                {
                    selectedDomino = x;
                    uiManager.ShowContextPanel(true);
                }
                else
                {
                    uiManager.ShowContextPanel(false);
                }
            }
        }

        if (Input.GetMouseButton(0) && selectedDomino != null)
        {
            if (uiManager.contextType == UIManager.ContextType.Move)
            {
                // Kinematic while dragged, so gravity and collisions do not fight the transform
                // changes.
                selectedDomino.GetComponent<DominoScript>().rb.isKinematic = true;
                MoveDomino();
            }
            else if (uiManager.contextType == UIManager.ContextType.Rotate)
            {
                selectedDomino.GetComponent<DominoScript>().rb.isKinematic = true;
                RotateDomino();
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (uiManager.contextType == UIManager.ContextType.Move || uiManager.contextType == UIManager.ContextType.Rotate)
            {
                DominoScript x = selectedDomino.GetComponent<DominoScript>();
                x.rb.isKinematic = false;
                // Saved with physics restored, so undo or reload returns to the new pose.
                x.SaveState();
            }
        }
      
        //Delete key
        if(Input.GetKeyDown(KeyCode.Delete) && selectedDomino != null)
        {
            DeleteDomino();
        }
    }

    void TopplerUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {

            //Checking to see if clicking an existing domino. If so, knock it out.
            GameObject x = CastRayDomino(Input.mousePosition);
            if (x != null)
            {
                print("Angles: " + x.transform.eulerAngles);
                // Tilted dominoes, with a pitch over 10 degrees either way, are treated as already
                // fallen and ignored.
                if (x.transform.eulerAngles.x > 10 && x.transform.eulerAngles.x < 350)
                {
                    return;
                }
                GameObject topplerObject = GameObject.Find("Toppler");
                TopplerScript topplerScript = topplerObject.GetComponent<TopplerScript>();
                topplerObject.transform.position = x.transform.position;
                topplerObject.transform.eulerAngles = x.transform.eulerAngles;
                // Translate uses the toppler's own axes: 0.0125 behind the domino and 0.02 up.
                // TopplerScript then pushes it forward into the domino.
                topplerObject.transform.Translate(Vector3.back * .0125f);
                topplerObject.transform.Translate(Vector3.up * .02f);
                topplerScript.Move();
            }
        }
    }

    void CreatorUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            //Check if the cursor is over the floor.
            if (CastRay(Input.mousePosition) == Vector3.zero)
            {
                baseCreator = null;
            }
            else
            {
                // A fresh creator each press, so no list or counter carries over from the previous
                // stroke.
                baseCreator = GetToolCreator();
            }
            if (baseCreator != null)
            {
                baseCreator.Begin();
            }
        }
        if (Input.GetMouseButton(0))
        {
            if (baseCreator != null)
            {
                baseCreator.Move();
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (baseCreator != null)
            {
                baseCreator.End();
            }
            // Runs on every release, even without a creator, and may trim past the limit.
            RefreshInfo(true);
        }
    }

    void CreatorUpdateMobile()
    {

        // Same flow as CreatorUpdate, but Begin is triggered by doTouch instead of mouse-down.
        // hasTouch gates the hold and release steps, so a release without a begun touch is
        // ignored.
        if (doTouch && !hasTouch)
        {
            hasTouch = true;
            
            if (CastRay(Input.mousePosition) == Vector3.zero)
            {
                baseCreator = null;
            }
            else
            {
                baseCreator = GetToolCreator();
            }
            if(baseCreator != null)
            {
                baseCreator.Begin();
            }
            
        }
        if (Input.GetMouseButton(0) && hasTouch)
        {
            if (baseCreator != null)
            {
                baseCreator.Move();
            }
        }

        if (Input.GetMouseButtonUp(0) && hasTouch)
        {
            if (baseCreator != null)
            {
                baseCreator.End();
            }
            RefreshInfo(true);
            doTouch = false;
            // Both flags are cleared so the next touch can start again.
            hasTouch = false;
        }
    }

    public Enums.Tools GetTool()
    {
        return toolType;
    }

    BaseCreator GetToolCreator()
    {
        switch (toolType)
        {
            case Enums.Tools.Single:
                return new SingleCreator();
            case Enums.Tools.Freehand:
                return new FreehandCreator();
            case Enums.Tools.Line:
                return new LineCreator();
            case Enums.Tools.Semicircle:
                return new SemicircleCreator();
            case Enums.Tools.Circle:
                return new CircleCreator();
            // Select, Topple and Semicircle2 land here.
            default:
                return null;
        }
    }

    public void SetTool(Enums.Tools t)
    {
        toolType = t;
    }

    public static Vector3 CastRay(Vector3 mousePosition)
    {
        Ray ray = Camera.main.ScreenPointToRay(mousePosition);
        RaycastHit hit;
        //To only allow certain layers to passthrough the raycast, bitshift to set specific bits, the sum of which are the layer masks.
        //Only layer 6 (1 << 6) is allowed to passthrough here.
        int layers = (1 << 6);
        if (Physics.Raycast(ray, out hit, 100f, layers))
        {
            // Height is replaced by dominoY so callers place dominoes directly at the returned
            // point.
            return new Vector3(hit.point.x, dominoY, hit.point.z);
        }
        else
        {
            return Vector3.zero;
        }
    }

    public static GameObject CastRayDomino(Vector3 mousePosition)
    {
        Ray ray = Camera.main.ScreenPointToRay(mousePosition);
        print("Cast domino ray.");
        RaycastHit hit;
        //To only allow certain layers to passthrough the raycast, bitshift to set specific bits, the sum of which are the layer masks.
        //Only layer 7 (1 << 7) is allowed to passthrough here.
        int layers = (1 << 7);
        if (Physics.Raycast(ray, out hit, 100f, layers))
        {
            return hit.transform.gameObject;
        }
        return null;
    }

    public static void PlayDominoSound()
    {
        // Collisions within 0.05 s of the last sound stay silent, so a chain of hits in one moment
        // plays a single clip.
        if(Time.time - dm.lastSound < 0.05f)
        {
            return;
        }
        // The integer Random.Range excludes its upper bound, so any clip index is valid.
        dm.audioSource.PlayOneShot(dm.dominoSounds[Random.Range(0, dm.dominoSounds.Length)]);
        dm.lastSound = Time.time;
    }

    public static void Click()
    {
        if(dm != null)
        {
            dm.audioSource.PlayOneShot(dm.clickSound);
        }
    }

    public void MoveDomino()
    {
        if (updateCount >= 3)
        {
            Vector3 mousePosition = CastRay(Input.mousePosition);
            // The domino goes to the flattened floor point, at dominoY height.
            selectedDomino.transform.position = mousePosition;
            updateCount = 0;
        }
        updateCount++;
    }

    public void RotateDomino()
    {
        if (updateCount >= 3)
        {
            Vector3 mousePosition = CastRay(Input.mousePosition);
            // The target is at dominoY, so this is mostly a turn about the vertical axis.
            selectedDomino.transform.LookAt(mousePosition);
            updateCount = 0;
        }
        updateCount++;
    }

    public void FlipDomino()
    {
        Click();
        // Half turn about the domino's own up axis, then saved so LoadState keeps the flip.
        selectedDomino.transform.Rotate(new Vector3(0, 180, 0));
        selectedDomino.GetComponent<DominoScript>().SaveState();
    }

    public void DeleteDomino()
    {

        Click();
        List<GameObject> list = new List<GameObject>() { selectedDomino };
        // Recorded before hiding. The object is deactivated rather than destroyed, so the state
        // can restore it later.
        StateManager.AddState(State.StateType.Delete, list);
        selectedDomino.SetActive(false);
        // GetActiveCount ignores inactive children, so the hidden domino drops out of the count.
        RefreshInfo(false);
        uiManager.ShowContextPanel(false);

    }

    public void DeleteAllDominoes()
    {
        foreach (Transform child in dominoesObject.transform)
        {
            Destroy(child.gameObject);
        }
        // Destroy takes effect only at the end of the frame. Detaching now empties dominoesObject,
        // so the recount below already sees zero.
        dominoesObject.transform.DetachChildren();
        // History is cleared because it would refer to destroyed objects.
        StateManager.Clear();

        dm.RefreshInfo(false);
    }

    void RemoveExcess()
    {
        // childCount includes deactivated children, while RefreshInfo counts only active ones.
        int count = dominoesObject.transform.childCount;

        if (count > maxDominoes)
        {
            List<GameObject> list = new List<GameObject>();
            // Example: 1005 children with a limit of 1000 marks indices 1000 to 1004, the last in
            // sibling order.
            for (int i = maxDominoes; i < count; i++)
            {
                Transform child = dominoesObject.transform.GetChild(i);
                list.Add(child.gameObject);
            }

            foreach (GameObject x in list)
            {
                // Destroy is deferred, so the child count drops a frame later; this is why
                // RefreshInfo raises doRefresh.
                Destroy(x);
            }

        }
    }

    public int GetActiveCount(Transform t)
    {
        int count = 0;
        // Only direct children are counted.
        foreach (Transform child in t)
        {
            if (child.gameObject.activeInHierarchy)
            {
                count++;
            }
        }
        return count;
    }

    public void RefreshInfo(bool warn)
    {
        int count = GetActiveCount(dominoesObject.transform);
        uiManager.SetInfoText(string.Format("Creation: {0}, Dominoes: {1}", CreationManager.GetName(), count));
        // warn is false for passive refreshes, so trimming happens only after a user action such
        // as a creator release.
        if (count > maxDominoes && warn && !PlayerManager.isPremium)
        {
            uiManager.dialogManager.ShowUpgradeDialog(1);
            RemoveExcess();
            doRefresh = true;
        }
    }

    public void CaptureThumbnail(string path)
    {
        // Active only for the duration of Capture, which renders the camera itself.
        thumbnailCamera.SetActive(true);
        thumbnailCamera.GetComponent<CameraCapture>().Capture(path);
        thumbnailCamera.SetActive(false);
    }
}
