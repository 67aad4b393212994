/*
 * Checks the game's state right after startup. After 310 frames the splash is hidden and an empty
 * new creation waits with the Single tool and the eighth colour. With no server reachable, a click
 * still places one domino and the built-in limits stay in force.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void AfterFiveSecondsTheSplashIsGoneAndANewCreationWaitsWithSingleAndColourEight()
    {
        Play("frames 310");
        DialogManager dialogs = dm.uiManager.dialogManager;
        Assert.False(dialogs.splashDialog.activeSelf);
        Assert.Equal("Creation: New creation, Dominoes: 0", dm.uiManager.infoText.text);
        Assert.Equal(Enums.Tools.Single, dm.GetTool());
        Assert.Equal(1f, dm.uiManager.toolImages[2].color.a);
        // Material index 7 is the eighth colour, counting from zero.
        Assert.Equal(dm.uiManager.cm.dominoMaterials[7].color, dm.uiManager.cm.colorImage.color);
    }

    [Fact]
    public void WithNoServerTheRequestsFailAndTheGameGoesOnWithItsOwnValues()
    {
        Play("frames 2", "mouse 640 360", "press", "frames 1", "release", "frames 1");
        // GetString returns the given default, an empty string, when no uid key was ever stored.
        Assert.Equal("", PlayerPrefs.GetString("uid", ""));
        Assert.Equal(1000, DominoManager.maxDominoes);
        Assert.Equal(3, PlayerManager.upgradeProduct);
        Assert.Single(Dominoes());
    }
}
