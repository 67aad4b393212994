/*
 * Checks the upgrade purchase and the dialog buttons. A store that does not pay leaves the player
 * free. A paying store makes the player premium, and a fresh Start keeps that. Calls to buttons in
 * dialogs that are not shown change nothing. The link buttons write OpenURL lines to the console.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class UpgradeTests : GameTest
{
    [Fact]
    public void ThePurchaseFailsWhileTheStoreDoesNotPayAndThePlayerStaysFree()
    {
        // The save dialog is shown first, so the buy call reaches a visible button.
        Play("call DialogManager ShowSaveDialog", "call StoreManager BuyUpgrade");
        Assert.Equal("Purchase failed. Please try again.", dm.uiManager.dialogManager.textMessage.text);
        Assert.False(PlayerManager.isPremium);
    }

    [Fact]
    public void APaidPurchaseMakesThePlayerPremiumForThisAndLaterStarts()
    {
        UnityPurchasing.standInPays = true;
        Play("call DialogManager ShowSaveDialog", "call StoreManager BuyUpgrade");
        Assert.True(PlayerManager.isPremium);
        Assert.False(dm.uiManager.dialogManager.upgradeDialog.activeSelf);
        Assert.Equal("Thank you for purchasing the upgrade. All features of the game have been activated.", dm.uiManager.dialogManager.textMessage.text);

        // Payment is switched off before restarting, so premium after Start cannot come from a new
        // purchase.
        UnityPurchasing.standInPays = false;
        Start();
        Assert.True(PlayerManager.isPremium);
    }

    [Fact]
    public void AClickReachesOnlyAShownButtonSoNothingElseMakesPremiumSwitchesPlacesOrSaves()
    {
        // After the splash no dialog is open, so setting premium, switching places and saving a
        // creation named Free must all be ignored.
        Play("frames 400", "call PlayerManager SetPremium", "call DominoManager SwitchPlaces 2", "set DialogManager inputName Free", "call DialogManager SaveNewDialog 1");
        Assert.False(PlayerManager.isPremium);
        Assert.Equal(0, DominoManager.place);
        // No creations file in the data folder shows nothing was saved.
        Assert.False(File.Exists(data + "/creations.xml"));
        Start();
        Assert.False(PlayerManager.isPremium);
    }

    [Fact]
    public void TheUpgradeAndLinkButtonsOpenTheirAddresses()
    {
        // The console is captured and restored before the assertions, so later output goes back to
        // the real console.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Play("call DialogManager ShowSaveDialog", "call DialogManager Upgrade", "call DialogManager GotoTelrivia", "call DialogManager GotoTwitter", "call DialogManager ShowHelpDialog", "call DialogManager GotoYoutube");
        Console.SetOut(console);
        Assert.Contains("OpenURL: https://www.apps.example/dominoes", output.ToString());
        Assert.Contains("OpenURL: http://www.apps.example/", output.ToString());
        Assert.Contains("OpenURL: https://www.twitter.com/ExampleApps", output.ToString());
        Assert.Contains("OpenURL: https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID", output.ToString());
    }
}
