/*
 * Checks what the game does with no server: saving and opening creations in the data folder,
 * places, settings, help, camera controls and the screenshot key. Each test has its own temporary
 * data folder, so files such as creations.xml start absent and every path is built from data.
 * Premium features are unlocked through BuyUpgrade, and SaveNew fills the save dialog as a player
 * does: open it, type the name, confirm with 1.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LocalTests : GameTest
{
    DialogManager dialogs
    {
        get { return dm.uiManager.dialogManager; }
    }

    static void Click(int x, int y)
    {
        Play("mouse " + x + " " + y, "press", "frames 1", "release", "frames 1");
    }

    static void SaveNew(string name)
    {
        // Only a premium player gets the dialog, so callers buy the upgrade first.
        Play("call DialogManager ShowSaveDialog", "set DialogManager inputName " + name, "call DialogManager SaveNewDialog 1");
    }

    [Fact]
    public void SaveIsForPremiumPlayers()
    {
        Play("call DialogManager ShowSaveDialog");
        // A free player gets the reason text instead of the dialog.
        Assert.Equal("Saving is not enabled in this version.", dialogs.textReason.text);
        Assert.False(dialogs.saveNewDialog.activeSelf);
    }

    [Fact]
    public void SaveNewWritesTheCreationWithAThumbnailAndSavingAgainRewritesIt()
    {
        BuyUpgrade();
        Click(640, 360);
        Play("call ColorManager SelectColor 3");
        Click(640, 200);
        // W is held for five frames while the save dialog is open, and the camera must have
        // exactly this pose afterwards.
        Play("call DialogManager ShowSaveDialog", "key W", "frames 5", "keyup W");
        Assert.Equal(new Vector3(0, 0.6f, -1.03923f), Camera.main.transform.position);
        // With no name typed, the confirm keeps the dialog open and writes nothing, not even
        // creations.xml.
        Play("call DialogManager SaveNewDialog 1");
        Assert.True(dialogs.saveNewDialog.activeSelf);
        Assert.False(File.Exists(data + "/creations.xml"));

        Play("set DialogManager inputName Castle", "call DialogManager SaveNewDialog 1");
        // Each creation gets a folder named by its cid, holding creation.xml, info.xml and a 200
        // by 200 thumbnail.png; colours come in placing order, 8 from a fresh start and then the
        // chosen 3.
        string folder = data + "/" + CreationManager.info.cid;
        XMLCreation saved = XMLUtility.Deserialize<XMLCreation>(folder + "/creation.xml");
        Assert.Equal(new[] { 8, 3 }, saved.dominoes.Select(d => d.color));
        Assert.Equal(Dominoes()[1].position, saved.dominoes[1].position);
        Assert.Equal("Castle", XMLUtility.Deserialize<XMLInfo>(folder + "/info.xml").name);
        Texture2D thumbnail = new Texture2D(1, 1);
        Assert.True(thumbnail.LoadImage(File.ReadAllBytes(folder + "/thumbnail.png")));
        Assert.Equal(200, thumbnail.width);
        Assert.Equal(200, thumbnail.height);
        Assert.Equal("Creation: Castle, Dominoes: 2", dm.uiManager.infoText.text);

        Click(640, 300);
        // SaveDialog 1 rewrites the same creation: its file grows to three dominoes while
        // creations.xml keeps one entry.
        Play("call DialogManager ShowSaveDialog", "call DialogManager SaveDialog 1");
        Assert.Equal(3, XMLUtility.Deserialize<XMLCreation>(folder + "/creation.xml").dominoes.Count);
        Assert.Single(XMLUtility.Deserialize<XMLCreations>(data + "/creations.xml").creations);
    }

    [Fact]
    public void OpenListsNewestFirstLoadsAnEntryInItsPlaceAndDeletesAnother()
    {
        BuyUpgrade();
        Click(640, 360);
        SaveNew("First");
        string first = CreationManager.info.cid;
        // First is saved in place 0; the table is then cleared and place 1 is chosen for Second.
        Play("call DialogManager ShowNewDialog", "call UIManager New 1", "call DialogManager ShowPlacesDialog", "call DialogManager PlacesDialog 1");
        Click(640, 200);
        Vector3 placed = Dominoes()[0].position;
        SaveNew("Second");
        // Back in place 0 with colour 1 chosen, so loading Second must switch the place and keep
        // each domino's stored colour.
        Play("call DialogManager ShowNewDialog", "call UIManager New 1", "call DialogManager ShowPlacesDialog", "call DialogManager PlacesDialog 0", "call ColorManager SelectColor 1");

        Play("call DialogManager ShowOpenDialog");
        // Newest first, so Second, saved last, is entry 0.
        Assert.Equal("Second, First", string.Join(", ", dialogs.fileDialog.myContentPanel.transform.Cast<Transform>().Select(t => t.GetComponent<UICreation>().textName.text)));
        Assert.Equal(200, dialogs.fileDialog.myContentPanel.transform.GetChild(0).GetComponent<UICreation>().imageThumbnail.sprite.texture.width);
        // Loading takes a frame; it restores place 1, the domino's position, colour 8 and the
        // name, and closes the dialog.
        Play("call UICreation#0 OnPointerClick", "frames 1");
        Assert.Equal(1, DominoManager.place);
        Transform domino = Assert.Single(Dominoes());
        Assert.Equal(placed, domino.position);
        Assert.Equal("Color 8", domino.GetComponent<MeshRenderer>().material.name);
        Assert.Equal("Creation: Second, Dominoes: 1", dm.uiManager.infoText.text);
        Assert.False(dialogs.openDialog.activeSelf);

        // Entry 1 is First: its folder goes, creations.xml keeps only Second, and the panel shows
        // one entry.
        Play("call DialogManager ShowOpenDialog", "call UICreation#1 Delete");
        Assert.False(Directory.Exists(data + "/" + first));
        Assert.Equal("Second", XMLUtility.Deserialize<XMLCreations>(data + "/creations.xml").creations.Single().name);
        Assert.Single(dialogs.fileDialog.myContentPanel.transform);
        Play("call FileDialog Close");
        Assert.False(dialogs.openDialog.activeSelf);

        // A domino stored with no colour is shown in the selected one, and saved in it.
        string file = data + "/" + CreationManager.info.cid + "/creation.xml";
        // The tag is rewritten in the stored file, where the one domino's colour is 8.
        File.WriteAllText(file, File.ReadAllText(file).Replace("<color>8</color>", "<color>-1</color>"));
        Play("call DialogManager ShowOpenDialog", "call UICreation#0 OnPointerClick", "frames 1", "call DialogManager ShowSaveDialog", "call DialogManager SaveDialog 1");
        Assert.Equal(1, XMLUtility.Deserialize<XMLCreation>(file).dominoes.Single().color);
    }

    [Fact]
    public void PlacesBeyondTheFirstArePremiumAndTheCameraKeepsInsideThePlace()
    {
        // A free player is refused place 1 with a reason and stays in place 0.
        Play("call DialogManager ShowPlacesDialog", "call DialogManager PlacesDialog 1");
        Assert.Equal("This place is not available.", dialogs.textReason.text);
        Assert.Equal(0, DominoManager.place);

        BuyUpgrade();
        Play("call DialogManager ShowPlacesDialog", "call DialogManager PlacesDialog 2");
        // Only the chosen place's object is active, and the thumbnail camera takes that place's
        // position.
        Assert.Equal(new[] { false, false, true }, dm.placeObjects.Select(p => p.activeSelf));
        Assert.Equal(new Vector3(0, 6.26f, -14), dm.thumbnailCamera.transform.position);
        // Held for 600 frames, W stops the camera at z 14.95 in place 2; after a switch to place 0
        // it ends at 4.95 within 120 frames, so each place has its own bound.
        Play("key W", "frames 600");
        Assert.Equal(14.95f, Camera.main.transform.position.z, 2);
        Play("call DialogManager ShowPlacesDialog", "call DialogManager PlacesDialog 0", "frames 120");
        Assert.Equal(4.95f, Camera.main.transform.position.z, 2);
    }

    [Fact]
    public void SettingsShowTheStoredValuesResetAndSaveForTheNextStart()
    {
        SettingsDialog settings = dialogs.settingsDialog.GetComponent<SettingsDialog>();
        Play("call DialogManager ShowSettingsDialog");
        // Speed and sensitivity show two decimals and distance four; these are the starting
        // values.
        Assert.Equal("1.00 10.50 0.0375", settings.textSpeed.text + " " + settings.textSensitivity.text + " " + settings.textDistance.text);
        Play("set SettingsDialog sliderSpeed 1.5", "set SettingsDialog sliderDistance 0.05");
        Assert.Equal("1.50 0.0500", settings.textSpeed.text + " " + settings.textDistance.text);
        // Reset puts all three sliders back to the starting values.
        Play("call SettingsDialog Reset");
        Assert.Equal("1.00 10.50 0.0375", settings.textSpeed.text + " " + settings.textSensitivity.text + " " + settings.textDistance.text);

        // Save closes the dialog and applies the distance at once; Start then rebuilds the game
        // from its first statics, so both values must come back from what Save stored in the data
        // folder.
        Play("set SettingsDialog sliderSensitivity 5", "set SettingsDialog sliderDistance 0.05", "call SettingsDialog Save");
        Assert.False(dialogs.settingsDialog.activeSelf);
        Assert.Equal(0.05f, DominoManager.dominoDistance);
        Start();
        Assert.Equal(0.05f, DominoManager.dominoDistance);
        Assert.Equal(5f, Telrivia.SimpleCameraController.cameraSensitivity);
    }

    [Fact]
    public void HelpExplainsEachIconAndTwentyTapsInARowOnTheSingleIconMakePremium()
    {
        TMPro.TextMeshProUGUI text = dialogs.helpDialog.GetComponent<HelpDialog>().textDescription;
        Play("call DialogManager ShowHelpDialog");
        Assert.StartsWith("Select the icon you want explained.", text.text);
        Play("call HelpDialog SelectHelp 3");
        Assert.StartsWith("Deletes all the dominoes", text.text);

        // Nineteen taps and then a tap on icon 0 break the run, so the next nineteen count again
        // from one, and only the twentieth tap in a row makes the player premium.
        Play(Enumerable.Repeat("call HelpDialog SelectHelp 12", 19).Append("call HelpDialog SelectHelp 0").ToArray());
        Play(Enumerable.Repeat("call HelpDialog SelectHelp 12", 19).ToArray());
        Assert.False(PlayerManager.isPremium);
        Play("call HelpDialog SelectHelp 12");
        Assert.True(PlayerManager.isPremium);
        Play("call HelpDialog Close");
        Assert.False(dialogs.helpDialog.activeSelf);
    }

    [Fact]
    public void CameraMovesWithKeysAndArrowsFasterWithShiftAndTheWheelTurnsWithTheRightButtonAndEscapeQuits()
    {
        Transform camera = Camera.main.transform;
        // Starts a move, lets it run two frames, stops it and waits 60 frames before reading how
        // far x changed, so any motion after the stop counts too.
        float Move(string start, string stop)
        {
            float x = camera.position.x;
            Play(start, "frames 2", stop, "frames 60");
            return camera.position.x - x;
        }
        float step = Move("key D", "keyup D");
        Assert.True(step > 0.1f);
        // Direction 3 moves left by the distance D moves right, to three decimals.
        Assert.Equal(-step, Move("call SimpleCameraController SetDirection 3", "call SimpleCameraController UnsetDirection 3"), 3);
        Play("key LeftShift");
        // With Shift held the move is five times as long; after Shift is released, a scroll of 5
        // leaves it at twice the base step.
        Assert.Equal(5 * step, Move("key D", "keyup D"), 2);
        Play("keyup LeftShift", "scroll 5");
        Assert.Equal(2 * step, Move("key D", "keyup D"), 2);

        // Holding button 1 and moving the pointer 60 pixels right must turn the camera's yaw past
        // one degree.
        Play("mouse 640 360", "press 1", "frames 1", "mouse 700 360", "frames 1", "release 1", "frames 1");
        Assert.True(camera.eulerAngles.y > 1);
        Play("key Escape", "frames 1");
        Assert.True(Application.isQuitRequested);
    }

    [Fact]
    public void TheScreenshotKeyWritesA200By200Png()
    {
        // The key writes 0.png into the working folder, so that folder is set to data around the
        // key press; the change affects the whole process, and tests run one at a time.
        string directory = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(data);
        Play("key P", "frames 1");
        Directory.SetCurrentDirectory(directory);
        Texture2D shot = new Texture2D(1, 1);
        Assert.True(shot.LoadImage(File.ReadAllBytes(data + "/0.png")));
        Assert.Equal(200, shot.width);
    }
}
