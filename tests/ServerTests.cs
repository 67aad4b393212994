/*
 * Runs the game against a real DominoServer on a local port and checks what the server keeps in
 * its own data folder: players, shared creations and votes, along with the settings it sends back.
 * ShareCastle saves a premium player's creation as shared, and OpenOnline lists the server's
 * creations in the open dialog.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

public class ServerTests : GameTest
{
    string serverData = Directory.CreateTempSubdirectory().FullName;
    WebApplication server;

    public ServerTests()
    {
        // Port 0 lets the system pick a free port, and the proxy then sends every request to this
        // server; Start runs again because the base constructor already started the game with
        // requests going to the closed port.
        server = DominoServer.Start("http://127.0.0.1:0", serverData);
        HttpClient.DefaultProxy = new WebProxy(server.Urls.First());
        Start();
        Play("frames 1");
    }

    public override void Dispose()
    {
        // The server is stopped first, so each test gives its port back.
        server.StopAsync().Wait();
        base.Dispose();
    }

    string ShareCastle()
    {
        BuyUpgrade();
        Play("mouse 640 360", "press", "frames 1", "release", "frames 1");
        // inputShared true makes the save go to the server as well as to the local folder.
        Play("call DialogManager ShowSaveDialog", "set DialogManager inputName Castle", "set DialogManager inputShared true", "call DialogManager SaveNewDialog 1", "frames 1");
        return CreationManager.info.cid;
    }

    UICreation[] OpenOnline()
    {
        // Tab 1 of the file dialog is the online list, read from its own panel.
        Play("call DialogManager ShowOpenDialog", "frames 1", "call FileDialog SelectCreations 1", "frames 1");
        return dm.uiManager.dialogManager.fileDialog.onlineContentPanel.transform.Cast<Transform>().Select(t => t.GetComponent<UICreation>()).ToArray();
    }

    [Fact]
    public void AFirstStartMakesAPlayerOnTheServerAndALaterStartKeepsIt()
    {
        string uid = PlayerManager.uid;
        // The first start registers the player on the server as the uid and PC and keeps the uid
        // in PlayerPrefs; a restart reuses that uid and adds no line.
        Assert.Equal(uid + " PC", File.ReadAllLines(serverData + "/players.txt").Single());
        Assert.Equal(uid, PlayerPrefs.GetString("uid", ""));
        Start();
        Play("frames 2");
        Assert.Equal(uid, PlayerManager.uid);
        Assert.Single(File.ReadAllLines(serverData + "/players.txt"));
    }

    [Fact]
    public void TheServerSettingsSetTheDominoLimitAndTheUpgradeProduct()
    {
        // The game reads both values from the server's settings during start-up.
        Assert.Equal(500, DominoManager.maxDominoes);
        Assert.Equal(1, PlayerManager.upgradeProduct);
    }

    [Fact]
    public void ASharedSaveIsUploadedAndListedOnline()
    {
        string cid = ShareCastle();
        Assert.Equal(new[] { "creation.xml", "info.xml", "thumbnail.png" }, Directory.GetFiles(serverData + "/" + cid).Select(Path.GetFileName).OrderBy(f => f));
        UICreation entry = Assert.Single(OpenOnline());
        Assert.Equal("Castle", entry.textName.text);
        Assert.Equal(cid, entry.cid);
    }

    [Fact]
    public void OnlineCreationsComeTwelveAPageAndLoadMarkedOnline()
    {
        string cid = ShareCastle();
        // Twelve copies of the shared folder make thirteen creations on the server.
        for (int i = 0; i < 12; i++)
        {
            Directory.CreateDirectory(serverData + "/copy" + i);
            foreach (string file in Directory.GetFiles(serverData + "/" + cid))
            {
                File.Copy(file, serverData + "/copy" + i + "/" + Path.GetFileName(file));
            }
        }
        Play("call DialogManager ShowNewDialog", "call UIManager New 1");
        UICreation[] entries = OpenOnline();
        // A page holds twelve entries; the current page's image has alpha 0.2 and the other 1, and
        // page 1 holds the thirteenth alone.
        Assert.Equal(12, entries.Length);
        Assert.Equal(200, entries[11].imageThumbnail.sprite.texture.width);
        UnityEngine.UI.Image[] pages = dm.uiManager.dialogManager.fileDialog.pageImages;
        Assert.Equal(new[] { 0.2f, 1f }, pages.Select(p => p.color.a));
        Play("call FileDialog Page 1", "frames 1");
        Assert.Single(dm.uiManager.dialogManager.fileDialog.onlineContentPanel.transform);
        Assert.Equal(new[] { 1f, 0.2f }, pages.Select(p => p.color.a));
        Play("call FileDialog Page 0", "frames 1");
        Assert.Equal(12, dm.uiManager.dialogManager.fileDialog.onlineContentPanel.transform.childCount);

        // A loaded online entry marks the creation online, which refuses saving until New clears
        // the mark.
        Play("call UICreation#0 OnPointerClick", "frames 1");
        Assert.Single(Dominoes());
        Assert.Equal("Creation: Castle, Dominoes: 1", dm.uiManager.infoText.text);
        Assert.True(CreationManager.isOnline);
        Play("call DialogManager ShowSaveDialog");
        Assert.Equal("You can't save an online creation.", dm.uiManager.dialogManager.textMessage.text);
        Play("call DialogManager ShowNewDialog", "call UIManager New 1");
        Assert.False(CreationManager.isOnline);
    }

    [Fact]
    public void AVoteIsSentForTheEntryAndRecorded()
    {
        string cid = ShareCastle();
        OpenOnline();
        Play("call UICreation Vote", "frames 1");
        // The vote is stored as one line: the voter's uid, then the creation's cid.
        Assert.Equal(PlayerManager.uid + " " + cid, File.ReadAllLines(serverData + "/votes.txt").Single());
    }
}
