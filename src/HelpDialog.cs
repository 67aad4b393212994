/*
 * Shows a description for each toolbar icon in the help panel, chosen by the icon's index into
 * iconHelp, and goes back to a prompt each time the panel is enabled. It also counts consecutive
 * selections of index 12, and the twentieth in a row calls PlayerManager.SetPremium.
 */
using UnityEngine;
using TMPro;

public class HelpDialog : MonoBehaviour
{
    /// <summary>
    /// Holds 21 entries, indexes 0 to 20, and index 12 is the one-domino text; SelectHelp throws
    /// for an index outside that range.
    /// </summary>
    string[] iconHelp = 
    {

        "Create a new file. Be sure to save your creation, otherwise all data will be lost.",
        "Open one of your saved creations or creations shared by others online.",
        "Save the current creation. Give it a meaningful name and whether you want to share it with others.",
        "Deletes all the dominoes in the scene. This action cannot be undone.",
        "Select the place of your creation. Each place varies in size.",
        "Open the settings dialog. You can set the camera speed and touch sensitivity that best suites your liking.",
        "The help dialog. Where we are right now.",
        "Reset dominoes. Press this to put toppled dominoes in their standing position.",
        "Undo. Undo the last action.",
        "Redo. Redo the previously undone action.",
        "Select mode. In this mode you can select a domino to change its properties",
        "Topple domino. Select the domino you want to topple. Make sure it is facing in the right direction.",
        "One domino. Places one domino on the spot you tap.",
        "Freehand dominoes. Tap and drag your finger to place dominoes. Drag nice and slowly for the dominoes to be placed correctly.",
        "Line dominoes. Tap and drag your finger to place dominoes. Dominoes will be placed between the start and end points.",
        "Semicircle dominoes. Tap and drag your finger to place dominoes. Dominoes will be placed in a semicircular fashion.",
        "Circle dominoes. Tap and drag your finger to place dominoes. Dominoes will be placed in a circular fashion.",
        "Move the domino currently selected.",
        "Rotate the domino currently selected.",
        "Flip the direction of the domino. Useful when the domino topples in the wrong direction.",
        "Delete the current domino."
    };

    public TextMeshProUGUI textDescription;
    int count; // Counter for making app premium

    void OnEnable()
    {
        // Runs on every enable, so reopening always starts from the prompt, but count is not reset
        // here.
        textDescription.text = "Select the icon you want explained. You can also go to our Youtube channel for a video tutorial.";
    }

    public void SelectHelp(int n)
    {
        DominoManager.Click();
        textDescription.text = iconHelp[n];

        // Any other index resets the streak, so only 20 uninterrupted selections count; further
        // selections don't call SetPremium again, because the check tests equality.
        if(n == 12)
        {
            count++;

            if(count == 20)
            {
                print("Premium member.");
                PlayerManager.SetPremium();
            }
        }
        else
        {
            count = 0;
        }
    }

    public void Close()
    {
        DominoManager.Click();
        DominoManager.dm.uiManager.dialogManager.helpDialog.SetActive(false);
    }
}
