/*
 * Drives dominoes through scripted clicks, drags, keys and UI calls, then checks the scene
 * objects, the undo icons and the shown texts. Click and PlaceAndSelect build on Play, which runs
 * its commands in order, so each assertion depends on every frame before it. Each test starts from
 * a fresh game, where a click at the screen centre places a domino and a click at y 200 hits empty
 * table. Dominoes() counts only active children, so a deleted or undone domino is hidden rather
 * than removed; only Trash takes children away.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditTests : GameTest
{
    /// <summary>
    /// The press and the release each get their own frame, so code that looks for a button going
    /// down and for one coming up sees each once.
    /// </summary>
    static void Click(int x, int y)
    {
        Play("mouse " + x + " " + y, "press", "frames 1", "release", "frames 1");
    }

    /// <summary>
    /// The first click places with the tool a fresh start has; tool 0 then selects the domino on
    /// that spot, and it stays the current tool afterwards.
    /// </summary>
    static Transform PlaceAndSelect()
    {
        Click(640, 360);
        Play("call UIManager SelectTool 0");
        Click(640, 360);
        return dm.selectedDomino.transform;
    }

    [Fact]
    public void SelectShowsThePanelInTheDominoColourAndATableClickDropsIt()
    {
        Play("call ColorManager SelectColor 3");
        Click(640, 360);
        Play("call ColorManager SelectColor 5", "call UIManager SelectTool 0");
        Click(640, 360);
        Assert.Same(Dominoes()[0].gameObject, dm.selectedDomino);
        Assert.True(dm.uiManager.contextPanel.activeSelf);
        // The swatch follows the selected domino, not the chosen colour: colour 3 shows
        // dominoMaterials[2], so colours count from 1 against zero-based materials.
        Assert.Equal(dm.uiManager.cm.dominoMaterials[2].color, dm.uiManager.cm.colorImage.color);

        // A click on empty table with the select tool drops the selection; the swatch goes back to
        // the chosen colour 5, dominoMaterials[4].
        Click(640, 200);
        Assert.Null(dm.selectedDomino);
        Assert.False(dm.uiManager.contextPanel.activeSelf);
        Assert.Equal(dm.uiManager.cm.dominoMaterials[4].color, dm.uiManager.cm.colorImage.color);
    }

    [Fact]
    public void MoveAndRotateDragTheSelectedDominoAndSaveTheNewPose()
    {
        Transform domino = PlaceAndSelect();
        Play("call UIManager Move", "drag 640 360 700 300 9");
        // The drag ends at (700, 300), so the domino must sit exactly on the table point CastRay
        // finds under that pixel, and its kept state must already hold it.
        Assert.Equal(DominoManager.CastRay(new Vector3(700, 300, 0)), domino.position);
        Assert.Equal(domino.position, domino.GetComponent<DominoScript>().GetState().position);
        // After the drag the body is under physics again, not kinematic.
        Assert.False(domino.GetComponent<Rigidbody>().isKinematic);

        // A drag of 100 pixels to the right, from x 700 to 800, must give a yaw of 90 degrees to
        // two decimals.
        Play("call UIManager Rotate", "drag 700 300 800 300 9");
        Assert.Equal(90f, domino.eulerAngles.y, 2);
        Assert.Equal(90f, domino.GetComponent<DominoScript>().GetState().eulerAngles.y, 2);
    }

    [Fact]
    public void FlipTurnsItHalfRoundAndDeleteHidesItAsOneUndoStep()
    {
        Transform domino = PlaceAndSelect();
        Play("call UIManager Flip");
        Assert.Equal(180f, domino.eulerAngles.y, 2);

        // Delete hides the domino, lowers the count in the info text and closes the panel, and one
        // Undo reverts it.
        Play("call UIManager Delete");
        Assert.Empty(Dominoes());
        Assert.Equal("Creation: New creation, Dominoes: 0", dm.uiManager.infoText.text);
        Assert.False(dm.uiManager.contextPanel.activeSelf);
        Play("call UIManager Undo");
        Assert.Single(Dominoes());

        // Tool 0 is still current, so this click selects the restored domino and the Delete key
        // removes it as the button does.
        Click(640, 360);
        Play("key Delete", "frames 1");
        Assert.Empty(Dominoes());
    }

    [Fact]
    public void ColoursGoToNewDominoesOrToTheSelectedOneFromOneToTheLast()
    {
        Animator palette = dm.uiManager.cm.colorAnimator;
        // ShowColors toggles the animator's Show flag, so a second call turns it back off.
        Play("call ColorManager ShowColors");
        Assert.True(palette.GetBool("Show"));
        Play("call ColorManager ShowColors");
        Assert.False(palette.GetBool("Show"));

        Play("call ColorManager SelectColor 3");
        Transform domino = PlaceAndSelect();
        Assert.Equal("Color 3", domino.GetComponent<MeshRenderer>().material.name);
        // With a domino selected, the pick recolours only that domino; the colour for new ones
        // stays 3.
        Play("call ColorManager SelectColor 8");
        Assert.Equal("Color 8", domino.GetComponent<MeshRenderer>().material.name);
        Assert.Equal(3, dm.uiManager.cm.selectedColor);

        // 0 is below the first colour, so the domino keeps 8.
        domino.GetComponent<DominoScript>().SetColor(0);
        Assert.Equal(8, domino.GetComponent<DominoScript>().GetColor());
    }

    [Fact]
    public void ToppleSetsTheTopplerBehindAStandingDominoThenParksIt()
    {
        Click(640, 360);
        Transform domino = Dominoes()[0];
        Transform toppler = GameObject.Find("Toppler").transform;
        Play("call UIManager SelectTool 1");
        // Pitched 20 degrees the domino no longer stands, so the click leaves the toppler parked
        // at (0, 10, 0).
        domino.eulerAngles = new Vector3(20, 0, 0);
        Click(640, 360);
        Assert.Equal(new Vector3(0, 10, 0), toppler.position);

        // A tiny backward pitch reads near 360 degrees, and the domino still stands.
        domino.eulerAngles = new Vector3(-0.5f, 0, 0);
        Play("mouse 640 360", "press", "frames 1");
        // On the press the toppler copies the domino's rotation and sits 0.02 above it and 0.0125
        // behind it in z, within 0.002.
        Assert.True(Vector3.Distance(domino.position + new Vector3(0, 0.02f, -0.0125f), toppler.position) < 0.002f);
        Assert.Equal(domino.eulerAngles, toppler.eulerAngles);
        // Thirty frames after the release it has passed the domino's z; ten more frames and it is
        // parked again.
        Play("release", "frames 30");
        Assert.True(toppler.position.z > domino.position.z);
        Play("frames 10");
        Assert.Equal(new Vector3(0, 10, 0), toppler.position);
    }

    [Fact]
    public void UndoAndRedoWalkPlacementsAndDeletionsInOrderAndDimTheIcons()
    {
        // Three steps go on the undo stack: the first placement, the second one at y 200, and the
        // second's deletion.
        Click(640, 360);
        Click(640, 200);
        GameObject first = Dominoes()[0].gameObject;
        GameObject second = Dominoes()[1].gameObject;
        Play("call UIManager SelectTool 0");
        Click(640, 200);
        Play("call UIManager Delete");
        Image[] icons = dm.uiManager.undoIcons;

        // Undos walk back from the deletion to the first placement; with nothing left to undo, the
        // undo icon dims to alpha 150/255 while the redo icon stays at 1.
        Play("call UIManager Undo");
        Assert.True(second.activeSelf);
        Play("call UIManager Undo");
        Assert.False(second.activeSelf);
        Play("call UIManager Undo");
        Assert.False(first.activeSelf);
        Assert.Equal(150 / 255f, icons[0].color.a);
        Assert.Equal(1f, icons[1].color.a);

        // Two redos bring both placements back, the third repeats the deletion, and then the redo
        // icon dims instead.
        Play("call UIManager Redo", "call UIManager Redo");
        Assert.True(first.activeSelf && second.activeSelf);
        Play("call UIManager Redo");
        Assert.False(second.activeSelf);
        Assert.Equal(1f, icons[0].color.a);
        Assert.Equal(150 / 255f, icons[1].color.a);

        // A new placement after an undone deletion keeps the domino that came back.
        Play("call UIManager Undo", "call UIManager SelectTool 2");
        // With tool 2 this click places a domino, so three are active.
        Click(640, 280);
        Assert.Equal(3, Dominoes().Length);
    }

    [Fact]
    public void ResetStandsEveryDominoBackInItsSavedPoseAndColour()
    {
        Transform domino = PlaceAndSelect();
        Vector3 placed = domino.position;
        Play("call ColorManager SelectColor 3");
        domino.position = new Vector3(0.1f, 0.005f, 0.2f);
        domino.eulerAngles = new Vector3(90, 30, 0);
        // Reset undoes the moved pose and the palette recolour, back to the placed position, zero
        // rotation and colour 8, the colour a fresh start places with.
        Play("call UIManager Reset");
        Assert.Equal(placed, domino.position);
        Assert.Equal(Vector3.zero, domino.eulerAngles);
        Assert.Equal("Color 8", domino.GetComponent<MeshRenderer>().material.name);
    }

    [Fact]
    public void NewClearsTheTableAndForgetsTheCreationWhileNoOnlyCloses()
    {
        CreationManager.SaveInfo("Castle", false);
        Click(640, 360);
        // Answer 0 only closes the dialog and the domino stays; answer 1 clears the table and
        // drops the name Castle from the info text.
        Play("call DialogManager ShowNewDialog", "call UIManager New 0");
        Assert.False(dm.uiManager.dialogManager.newDialog.activeSelf);
        Assert.Single(Dominoes());

        Play("call DialogManager ShowNewDialog", "call UIManager New 1");
        Assert.Empty(Dominoes());
        Assert.Equal("Creation: New creation, Dominoes: 0", dm.uiManager.infoText.text);
    }

    [Fact]
    public void TrashRemovesEveryDominoAndTheUndoHistoryWhileNoOnlyCloses()
    {
        Click(640, 360);
        // Answer 0 only closes; answer 1 takes every child from dominoesObject, hidden ones too,
        // and leaves nothing to undo.
        Play("call DialogManager ShowTrashDialog", "call DialogManager TrashDialog 0");
        Assert.False(dm.uiManager.dialogManager.trashDialog.activeSelf);
        Assert.Single(Dominoes());

        Play("call DialogManager ShowTrashDialog", "call DialogManager TrashDialog 1");
        Assert.Empty(dm.dominoesObject.transform);
        Assert.False(StateManager.hasUndo());
    }
}
