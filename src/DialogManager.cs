/*
 * Opens and closes the app's modal panels by toggling GameObjects, and carries out the choices
 * made in them. Confirm handlers take an int where 1 means yes; the places handler takes a place
 * number instead. Saving, and switching to any place other than 0, require PlayerManager.isPremium
 * and otherwise fall back to the upgrade panel. The static isSaving flag is raised while a save
 * panel is open and lowered when that panel closes through its handler. A coroutine hides the
 * splash panel five seconds after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DialogManager : MonoBehaviour
{
    UIManager uiManager;
    public FileDialog fileDialog;
    public GameObject splashDialog;
    public GameObject newDialog;
    public GameObject openDialog;
    public GameObject saveDialog;
    public GameObject saveNewDialog;
    public GameObject trashDialog;
    public GameObject placesDialog;
    public GameObject settingsDialog;
    public GameObject helpDialog;
    public GameObject upgradeDialog;
    public GameObject messagesDialog;
    public TMP_InputField inputName;
    public Toggle inputShared;
    /// <summary>
    /// Static so other scripts can tell that a save panel is up; set in ShowSaveDialog and cleared
    /// by SaveDialog and SaveNewDialog.
    /// </summary>
    public static bool isSaving;
    public TextMeshProUGUI textReason;
    public TextMeshProUGUI textMessage;

    // Use this for initialization
    void Start()
    {
        // Both components are expected on this same GameObject, and fileDialog's inspector value
        // is replaced here.
        uiManager = GetComponent<UIManager>();
        fileDialog = GetComponent<FileDialog>();
        StartCoroutine(HideSplash());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator HideSplash()
    {
        yield return new WaitForSeconds(5.0f);
        splashDialog.SetActive(false);
    }

    public void ShowNewDialog()
    {
        DominoManager.Click();
        newDialog.SetActive(true);
    }

    public void ShowOpenDialog()
    {
        // No click sound here, because Init calls SelectCreations, which plays it.
        openDialog.SetActive(true);
        fileDialog.Init();
    }

    public void ShowSaveDialog()
    {
        DominoManager.Click();
        if (!PlayerManager.isPremium)
        {
            ShowUpgradeDialog(3);
            return;
        }

        if (CreationManager.isOnline)
        {
            ShowMessagesDialog("You can't save an online creation.");
            return;
        }

        // A creation with no stored info or an empty name has never been named, so the naming
        // panel opens with a cleared input; otherwise the confirm-only save panel opens.
        if (CreationManager.info == null || CreationManager.info.name == "")
        {
            saveNewDialog.SetActive(true);
            inputName.text = "";
        }
        else
        {
            saveDialog.SetActive(true);
        }

        isSaving = true;
    }

    public void ShowTrashDialog()
    {
        DominoManager.Click();
        trashDialog.SetActive(true);
    }

    public void ShowPlacesDialog()
    {
        DominoManager.Click();
        placesDialog.SetActive(true);
    }

    public void HidePlacesDialog()
    {
        placesDialog.SetActive(false);
    }

    public void ShowSettingsDialog()
    {
        DominoManager.Click();
        settingsDialog.SetActive(true);
    }

    public void HideSettingsDialog()
    {
        settingsDialog.SetActive(false);
    }

    public void ShowHelpDialog()
    {
        DominoManager.Click();
        helpDialog.SetActive(true);
    }

    /// <summary>
    /// n picks the reason text: 1 means out of dominoes, 2 means the place is locked, and any other
    /// value gives the saving text, which ShowSaveDialog requests with 3.
    /// </summary>
    public void ShowUpgradeDialog(int n)
    {
        upgradeDialog.SetActive(true);

        if(n == 1)
        {
            textReason.text = "You have run out of dominoes.";
        }
        else if (n == 2)
        {
            textReason.text = "This place is not available.";
        }
        else
        {
            textReason.text = "Saving is not enabled in this version.";
        }
    }

    public void HideUpgradeDialog()
    {
        upgradeDialog.SetActive(false);
    }

    public void ShowMessagesDialog(string s)
    {
        messagesDialog.SetActive(true);
        textMessage.text = s;
    }

    public void HideMessagesDialog()
    {
        messagesDialog.SetActive(false);
    }

    public void TrashDialog(int n)
    {
        DominoManager.Click();

        if (n == 1)
        {
            DominoManager.dm.DeleteAllDominoes();
        }

        trashDialog.SetActive(false);
    }

    public void SaveDialog(int n)
    {
        DominoManager.Click();

        if (n == 1)
        {
            XMLUtility.SaveCreation();
        }

        saveDialog.SetActive(false);

        isSaving = false;
    }

    public void SaveNewDialog(int n)
    {
        DominoManager.Click();

        if (n == 1)
        {
            string name = inputName.text;

            // An empty name returns early, leaving the panel open and isSaving set so the user can
            // type a name.
            if (inputName.text.Length == 0)
                return;

            bool shared = inputShared.isOn;

            CreationManager.SaveInfo(name, shared);
            XMLUtility.SaveCreation();
            XMLUtility.SaveCreations();

            DominoManager.dm.RefreshInfo(false);
        }

        saveNewDialog.SetActive(false);

        isSaving = false;
    }

    public void PlacesDialog(int n)
    {
        DominoManager.Click();

        // Place 0 is free and any other place needs premium; without it the upgrade panel shows
        // reason 2, while the places panel still closes.
        if (n == 0)
        {
            DominoManager.dm.SwitchPlaces(0);
        }
        else
        {
            if (PlayerManager.isPremium)
                DominoManager.dm.SwitchPlaces(n);
            else
                ShowUpgradeDialog(2);
        }

        placesDialog.SetActive(false);
    }

    public void Upgrade()
    {
        DominoManager.Click();
        Application.OpenURL("https://www.apps.example/dominoes");
    }

    public void GotoTelrivia()
    {
        DominoManager.Click();
        Application.OpenURL("http://www.apps.example/");
    }

    public void GotoTwitter()
    {
        DominoManager.Click();
        Application.OpenURL("https://www.twitter.com/ExampleApps");
    }

    public void GotoYoutube()
    {
        DominoManager.Click();
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
    }
}
