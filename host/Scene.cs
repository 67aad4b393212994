/*
 * Rebuilds the game's scene from nothing in the player: managers, cameras, tables, the UI tree
 * with its dialogs and their fields, and the two prefabs that scripts load through Resources.
 * Build resets the player first and must run before any command, because it sets Camera.main and
 * creates the objects that GameObject.Find and Commands later look up by name. Child, Add and
 * Images give each UI element its own RectTransform object under a parent. Commands reads the
 * buttons and shownComponents tables to decide which component methods a call command may run, and
 * when.
 */
using System;
using System.Linq;
using Telrivia;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds what the game's Unity scene file would hold: the objects that src/ finds by name, the
/// fields its inspector would set, and the prefabs it loads. Sounds, materials and sprites are
/// blank placeholders.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Eight colours, one per domino material and per colour swatch. Their order sets the material
    /// names Color 1 to Color 8 and the swatch numbers.
    /// </summary>
    static readonly Color[] palette =
    {
        new Color(1, 1, 1), new Color(0.1f, 0.1f, 0.1f), new Color(0.9f, 0.1f, 0.1f), new Color(1, 0.5f, 0),
        new Color(1, 0.9f, 0), new Color(0.1f, 0.7f, 0.2f), new Color(0.1f, 0.3f, 0.9f), new Color(0.5f, 0.2f, 0.7f)
    };

    /// <summary>
    /// The buttons' wiring: the object each button sits on, and the component method its click
    /// runs. The components inside a dialog or a list entry are reached whenever it is shown.
    /// </summary>
    public static readonly (string sitsOn, string component, string method)[] buttons =
    {
        ("UI", "UIManager", "SelectTool"), ("UI", "UIManager", "Undo"), ("UI", "UIManager", "Redo"), ("UI", "UIManager", "Reset"),
        ("UI", "DialogManager", "ShowNewDialog"), ("UI", "DialogManager", "ShowOpenDialog"), ("UI", "DialogManager", "ShowSaveDialog"),
        ("UI", "DialogManager", "ShowTrashDialog"), ("UI", "DialogManager", "ShowPlacesDialog"), ("UI", "DialogManager", "ShowSettingsDialog"),
        ("UI", "DialogManager", "ShowHelpDialog"), ("UI", "DialogManager", "GotoTelrivia"), ("UI", "DialogManager", "GotoTwitter"),
        ("UI", "ColorManager", "ShowColors"), ("UI", "ColorManager", "SelectColor"),
        ("UI", "SimpleCameraController", "SetDirection"), ("UI", "SimpleCameraController", "UnsetDirection"),
        ("Context Panel", "UIManager", "Move"), ("Context Panel", "UIManager", "Rotate"), ("Context Panel", "UIManager", "Flip"), ("Context Panel", "UIManager", "Delete"),
        ("New Dialog", "UIManager", "New"), ("Save Dialog", "DialogManager", "SaveDialog"), ("Save New Dialog", "DialogManager", "SaveNewDialog"),
        ("Trash Dialog", "DialogManager", "TrashDialog"), ("Places Dialog", "DialogManager", "PlacesDialog"), ("Places Dialog", "DialogManager", "HidePlacesDialog"),
        ("Settings Dialog", "DialogManager", "HideSettingsDialog"), ("Messages Dialog", "DialogManager", "HideMessagesDialog"),
        ("Upgrade Dialog", "DialogManager", "HideUpgradeDialog"), ("Upgrade Dialog", "DialogManager", "Upgrade"), ("Upgrade Dialog", "StoreManager", "BuyUpgrade"),
        ("Help Dialog", "DialogManager", "GotoYoutube"),
        ("Open Dialog", "FileDialog", "SelectCreations"), ("Pages", "FileDialog", "Page"), ("Open Dialog", "FileDialog", "Close")
    };

    /// <summary>
    /// Types whose methods a call command may run with no wiring check. Commands finds targets only
    /// on active objects, so these are reachable only while their dialog or list entry is shown.
    /// </summary>
    public static readonly string[] shownComponents = { "SettingsDialog", "HelpDialog", "UICreation" };

    public static void Build()
    {
        // Resets the roots, frame count, time, input and Camera.main first, so building twice
        // starts over instead of adding a second copy of everything.
        Player.NewScene();
        // One material per palette colour, named "Color 1" to "Color 8"; Commands.Dump maps the
        // current swatch colour back to this 1-based number.
        Material[] materials = palette.Select((c, i) => new Material { name = "Color " + (i + 1), color = c }).ToArray();

        GameObject managerObject = new GameObject("Domino Manager");
        DominoManager dm = managerObject.AddComponent<DominoManager>();
        managerObject.AddComponent<AudioSource>();
        dm.dominoSounds = new[] { new AudioClip() };
        dm.clickSound = new AudioClip();
        dm.dominoesObject = new GameObject("Dominoes");
        // Reached only by name, as in Commands.Dump, so the name must stay "Line Renderer". The
        // same holds for "Toppler" below.
        new GameObject("Line Renderer").AddComponent<LineRenderer>();
        GameObject toppler = new GameObject("Toppler");
        toppler.AddComponent<Rigidbody>();
        toppler.AddComponent<TopplerScript>();
        // Rigidbody holds only plain values here, so the toppler stays 10 units up unless a script
        // moves it.
        toppler.transform.position = new Vector3(0, 10, 0);
        new GameObject("XML Loader").AddComponent<XMLHelper>();

        // Tables of about 10, 20 and 30 units, their tops at y = 0; only the first is active.
        dm.placeObjects = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject place = dm.placeObjects[i] = new GameObject("Place " + i);
            // Tables use layer 6 and the domino prefab uses layer 7; Physics.Raycast keeps only
            // colliders whose layer bit is set in the mask it is given.
            place.layer = 6;
            place.transform.position = new Vector3(0, -0.05f, 0);
            place.AddComponent<BoxCollider>().size = new Vector3(10 * (i + 1), 0.1f, 10 * (i + 1));
            // Only place 0 starts active; the inactive places are skipped by GameObject.Find,
            // Player.Active and raycasts until shown.
            place.SetActive(i == 0);
        }

        // Above the small table, looking down at its centre from the middle of the screen.
        GameObject cameraObject = new GameObject("Main Camera");
        // Set by hand, because Camera.main is a plain static field that nothing else fills.
        Camera.main = cameraObject.AddComponent<Camera>();
        // Since 0.6 / 1.03923 ≈ tan 30°, the forward ray at the 30° pitch below meets the table
        // top at the origin, 1.2 units away (√(0.36 + 1.08)).
        cameraObject.transform.position = new Vector3(0, 0.6f, -1.03923f);
        cameraObject.transform.eulerAngles = new Vector3(30, 0, 0);
        cameraObject.AddComponent<SimpleCameraController>();
        cameraObject.AddComponent<CameraCapture>().screenshotKey = KeyCode.P;
        dm.thumbnailCamera = new GameObject("Thumbnail Camera");
        dm.thumbnailCamera.AddComponent<Camera>();
        dm.thumbnailCamera.AddComponent<CameraCapture>();
        dm.thumbnailCamera.transform.position = new Vector3(0, 3.264f, -5.029f);
        // Starts inactive, so its components get no frame calls and GameObject.Find skips it; the
        // game reaches it through dm.thumbnailCamera.
        dm.thumbnailCamera.SetActive(false);

        // UI and everything Child makes under it get a RectTransform, so UI code can treat their
        // transforms as RectTransforms.
        GameObject ui = new GameObject("UI", typeof(RectTransform));
        UIManager uiManager = dm.uiManager = ui.AddComponent<UIManager>();
        ColorManager cm = ui.AddComponent<ColorManager>();
        DialogManager dialogs = ui.AddComponent<DialogManager>();
        FileDialog files = ui.AddComponent<FileDialog>();
        // Filled by hand in place of an inspector reference, pointing back at the manager that
        // holds this UIManager in dm.uiManager.
        uiManager.dm = dm;
        // Makes Tool 0 to Tool 6 under UI, each with a UIButton on the same object. imagesResize
        // below is this same array, not a copy.
        uiManager.toolImages = Images(ui, "Tool", 7);
        foreach (Image image in uiManager.toolImages)
        {
            image.gameObject.AddComponent<UIButton>();
        }
        uiManager.imagesResize = uiManager.toolImages;
        uiManager.contextImages = Images(ui, "Context", 2);
        uiManager.undoIcons = Images(ui, "Undo", 2);
        uiManager.contextPanel = Child(ui, "Context Panel");
        uiManager.infoText = Add<TextMeshProUGUI>(ui, "Info Text");

        for (int i = 0; i < palette.Length; i++)
        {
            // Each swatch image sits under its own "Color N" child, numbered from 1 to match the
            // material names.
            Add<Image>(Child(ui, "Color " + (i + 1)), "Swatch").color = palette[i];
        }
        cm.dominoMaterials = materials;
        cm.colorImage = Add<Image>(ui, "Color Image");
        cm.colorAnimator = Add<Animator>(ui, "Colors");

        dialogs.splashDialog = Child(ui, "Splash Dialog");
        dialogs.newDialog = Child(ui, "New Dialog");
        dialogs.openDialog = Child(ui, "Open Dialog");
        dialogs.saveDialog = Child(ui, "Save Dialog");
        dialogs.saveNewDialog = Child(ui, "Save New Dialog");
        dialogs.trashDialog = Child(ui, "Trash Dialog");
        dialogs.placesDialog = Child(ui, "Places Dialog");
        dialogs.settingsDialog = Child(ui, "Settings Dialog");
        dialogs.helpDialog = Child(ui, "Help Dialog");
        dialogs.upgradeDialog = Child(ui, "Upgrade Dialog");
        dialogs.messagesDialog = Child(ui, "Messages Dialog");
        // A set command reaches Name and Shared through these DialogManager fields, and refuses
        // while Save New Dialog is hidden, because activeInHierarchy follows the parent.
        dialogs.inputName = Add<TMP_InputField>(dialogs.saveNewDialog, "Name");
        dialogs.inputShared = Add<Toggle>(dialogs.saveNewDialog, "Shared");
        dialogs.textReason = Add<TextMeshProUGUI>(dialogs.upgradeDialog, "Reason");
        dialogs.textMessage = Add<TextMeshProUGUI>(dialogs.messagesDialog, "Message");

        // Each list's entries go under its Content child; Commands.Dump reads the creation names
        // from these two panels.
        files.scrollView = Child(dialogs.openDialog, "My Creations");
        files.myContentPanel = Child(files.scrollView, "Content");
        files.scrollView2 = Child(dialogs.openDialog, "Online Creations");
        files.onlineContentPanel = Child(files.scrollView2, "Content");
        files.pagePanel = Child(dialogs.openDialog, "Pages");
        files.openImages = Images(dialogs.openDialog, "Tab", 2);
        files.pageImages = Images(files.pagePanel, "Page", 2);

        SettingsDialog settings = dialogs.settingsDialog.AddComponent<SettingsDialog>();
        settings.sliderSpeed = Add<Slider>(dialogs.settingsDialog, "Speed");
        // A delegate is assigned directly in place of inspector event wiring; the new value passed
        // in is ignored.
        settings.sliderSpeed.onValueChanged = v => settings.OnSpeedChanged();
        settings.sliderSensitivity = Add<Slider>(dialogs.settingsDialog, "Sensitivity");
        settings.sliderSensitivity.onValueChanged = v => settings.OnSensitivityChanged();
        settings.sliderDistance = Add<Slider>(dialogs.settingsDialog, "Distance");
        settings.sliderDistance.onValueChanged = v => settings.OnDistanceChanged();
        settings.textSpeed = Add<TextMeshProUGUI>(dialogs.settingsDialog, "Speed Text");
        settings.textSensitivity = Add<TextMeshProUGUI>(dialogs.settingsDialog, "Sensitivity Text");
        settings.textDistance = Add<TextMeshProUGUI>(dialogs.settingsDialog, "Distance Text");
        dialogs.helpDialog.AddComponent<HelpDialog>().textDescription = Add<TextMeshProUGUI>(dialogs.helpDialog, "Description");

        foreach (GameObject dialog in new[] { dialogs.newDialog, dialogs.openDialog, dialogs.saveDialog, dialogs.saveNewDialog, dialogs.trashDialog, dialogs.placesDialog, dialogs.settingsDialog, dialogs.helpDialog, dialogs.upgradeDialog, dialogs.messagesDialog })
        {
            // All ten listed dialogs start hidden, which leaves splashDialog as the only dialog
            // that starts active. Their children, including the SettingsDialog and HelpDialog
            // scripts, are then skipped by GameObject.Find, Player.Active and frames until shown.
            dialog.SetActive(false);
        }

        GameObject playerObject = new GameObject("Player");
        playerObject.AddComponent<PlayerManager>();
        playerObject.AddComponent<StoreManager>();
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // A domino stands 0.064 high, its thin side facing forward.
        GameObject domino = new GameObject("Domino");
        domino.layer = 7;
        // The prefab starts with the first material, Color 1.
        domino.AddComponent<MeshRenderer>().material = materials[0];
        // The box is 0.032 wide, 0.064 high and 0.01 deep, centred on the object's position. A
        // domino standing on a table top at y = 0 therefore needs its centre at y = 0.032.
        domino.AddComponent<BoxCollider>().size = new Vector3(0.032f, 0.064f, 0.01f);
        // The same Rigidbody is added and stored in DominoScript.rb. Because Clone remaps fields
        // that point inside the copied object, each instantiated domino's script gets its own
        // body.
        domino.AddComponent<DominoScript>().rb = domino.AddComponent<Rigidbody>();
        Resources.Add("Prefabs/Domino", domino);

        GameObject entry = new GameObject("UICreation", typeof(RectTransform));
        UICreation creation = entry.AddComponent<UICreation>();
        // The entry's fields point at its own children, so an instantiated entry gets fields that
        // point at the copy's children, not the prefab's.
        creation.imageThumbnail = Add<Image>(entry, "Thumbnail");
        creation.textName = Add<TextMeshProUGUI>(entry, "Name");
        creation.voteObject = Child(entry, "Vote");
        creation.deleteObject = Child(entry, "Delete");
        Resources.Add("Prefabs/UICreation", entry);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name, typeof(RectTransform));
        // A new object starts as a scene root; setting its parent takes it out of the roots and
        // into the parent's children.
        child.transform.parent = parent.transform;
        return child;
    }

    static T Add<T>(GameObject parent, string name) where T : Component, new()
    {
        return Child(parent, name).AddComponent<T>();
    }

    static Image[] Images(GameObject parent, string name, int count)
    {
        // Names run from 0; for example, Images(ui, "Undo", 2) makes "Undo 0" and "Undo 1".
        return Enumerable.Range(0, count).Select(i => Add<Image>(parent, name + " " + i)).ToArray();
    }
}
