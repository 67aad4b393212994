/*
 * Holds the editor's UI state and routes button presses to DominoManager, StateManager and
 * ColorManager. It tracks the active tool, the undo and redo icons, and a context panel for the
 * selected domino. The panel's Move and Rotate buttons toggle a ContextType mode, while Flip and
 * Delete act at once. Selected buttons are drawn at full alpha 255 and the others dimmed to 150
 * through SetImages.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UIManager : MonoBehaviour
{
    public DominoManager dm;
    public ColorManager cm;
    public DialogManager dialogManager;

    public Image[] imagesResize, toolImages, contextImages, undoIcons;
    public GameObject contextPanel;
    public TextMeshProUGUI infoText;
    
    /// <summary>
    /// True while the context panel is open; SelectTool reads it to close the panel when switching
    /// away from Select.
    /// </summary>
    public bool isContextMenu;
    public enum ContextType {None, Move, Rotate};
    /// <summary>
    /// Current context mode; every show or hide of the panel resets it to None.
    /// </summary>
    public ContextType contextType;

    // Start is called before the first frame update
    void Start()
    {
        // cm must be set before ShowContextPanel(false) below, because that call uses cm.SetColor.
        cm = GetComponent<ColorManager>();
        dialogManager = GetComponent<DialogManager>();

        // Starts with the Single tool and its button highlighted.
        SelectTool(2);

        // Registers first so that UndoRefresh reads StateManager's current undo and redo
        // availability.
        StateManager.SetUIManager(this);
        UndoRefresh();

        ShowContextPanel(false);

        ResizeImages();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void ResizeImages ()
    {
        for (int i = 0; i < imagesResize.Length; i++)
        {
            RectTransform rt = imagesResize[i].GetComponent<RectTransform>();
            // Forces each listed image to 50 by 50 while keeping its anchors.
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 50);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50);
        }
    }

    public void New (int id)
    {
        DominoManager.Click();
        // Only id 1 clears the scene and the current info; any other id just closes the dialog.
        if (id == 1)
        {
            CreationManager.info = null;
            CreationManager.isOnline = false;
            dm.DeleteAllDominoes();
        }
        dialogManager.newDialog.SetActive(false);
    }

    public void Open ()
    {
    }

    public void Save ()
    {
    }

    public void Reset ()
    {
        DominoManager.Click();
        Transform dominoFolder = GameObject.Find("Dominoes").transform;
        for (int i = 0; i < dominoFolder.childCount; i++)
        {
            // Restores each domino to the state last stored by SaveState; every child of Dominoes
            // needs a DominoScript.
            dominoFolder.GetChild(i).GetComponent<DominoScript>().LoadState();
        }
    }

    public void Undo ()
    {
        DominoManager.Click();
        StateManager.Undo();

        UndoRefresh();
    }

    public void Redo ()
    {
        DominoManager.Click();
        StateManager.Redo();

        UndoRefresh();
    }

    public void UndoRefresh ()
    {
        // Each icon is dimmed to alpha 150 when its action is unavailable.
        if (StateManager.hasUndo())
        {
            undoIcons[0].color = new Color32(255,255,255,255);
        }
        else
        {
            undoIcons[0].color = new Color32(255,255,255,150);
        }
        if (StateManager.hasRedo())
        {
            undoIcons[1].color = new Color32(255,255,255,255);
        }
        else
        {
            undoIcons[1].color = new Color32(255,255,255,150);
        }
    }

    public void SelectTool (int id)
    {
        DominoManager.Click();
        Enums.Tools newTool;
        // Maps button ids 0 to 6 to tools, and any other id falls back to Single. The highlight
        // still uses the raw id, so in that case no tool button lights up.
        switch (id)
        {
            case 0: newTool = Enums.Tools.Select; break;
            case 1: newTool = Enums.Tools.Topple; break;
            case 2: newTool = Enums.Tools.Single; break;
            case 3: newTool = Enums.Tools.Freehand; break;
            case 4: newTool = Enums.Tools.Line; break;
            case 5: newTool = Enums.Tools.Semicircle; break;
            case 6: newTool = Enums.Tools.Circle; break;
            default: newTool = Enums.Tools.Single; break;
        }
        dm.SetTool(newTool);

        SetImages(toolImages, id);

        if (newTool != Enums.Tools.Select && isContextMenu)
        {
            ShowContextPanel(false);
        }
    }

    public void SetImages (Image[] images, int slot)
    {
        for (int i = 0; i < images.Length; i++)
        {
            Image img = images[i];
            // A slot of -1 matches no index, so every image is dimmed.
            if (i == slot)
            {
                img.color = new Color32(255,255,255,255);
            }
            else
            {
                img.color = new Color32(255,255,255,150);
            }
        }
    }

    public void ShowContextPanel (bool show)
    {
        if (show)
        {
            isContextMenu = true;
            contextPanel.SetActive(true);

            // Requires dm.selectedDomino to be set and to carry a DominoScript; the colour picker
            // switches to that domino's colour.
            int colorIndex = dm.selectedDomino.GetComponent<DominoScript>().GetColor();
            print(string.Format("Selected color: {0}", colorIndex));
            cm.SetColor(colorIndex);
        }
        else
        {
            isContextMenu = false;
            contextPanel.SetActive(false);

            // Clears the selection and puts the picker back on the user's chosen colour.
            dm.selectedDomino = null;
            cm.SetColor(cm.selectedColor);
        }
        contextType = ContextType.None;
        SetImages(contextImages, -1);
    }

    public void SetInfoText (string s)
    {
        infoText.text = s;
    }

    public void Move ()
    {
        DominoManager.Click();
        // Pressing Move again switches the mode off; pressing it while in Rotate switches straight
        // to Move.
        if (contextType == ContextType.Move)
        {
            SetImages(contextImages, -1);
            contextType = ContextType.None;
        }
        else
        {
            SetImages(contextImages, 0);
            contextType = ContextType.Move;
        }
    }

    public void Rotate ()
    {
        DominoManager.Click();
        if (contextType == ContextType.Rotate)
        {
            SetImages(contextImages, -1);
            contextType = ContextType.None;
        }
        else
        {
            SetImages(contextImages, 1);
            contextType = ContextType.Rotate;
        }
    }

    public void Flip ()
    {
        // Flip and Delete are one-shot actions, so they clear any Move or Rotate mode first.
        DominoManager.Click();
        SetImages(contextImages, -1);
        contextType = ContextType.None;
        dm.FlipDomino();
    }

    public void Delete ()
    {
        DominoManager.Click();
        SetImages(contextImages, -1);
        contextType = ContextType.None;
        dm.DeleteDomino();
    }

    public static bool IsOverUI()
    {
        // Checks the mouse pointer first, then each active touch by finger id, so taps on UI are
        // also caught on touch devices.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return true;
        }

        foreach(var touch in Input.touches)  
        {
            int id = touch.fingerId;
            if(EventSystem.current.IsPointerOverGameObject(id))
            {
                return true;
            }
        }

        return false;
    }
}
