/*
 * Drives each placement tool through scripted pointer input, then checks where the dominoes land,
 * how they turn, and that one Undo removes a whole stroke. Table turns a screen point into its
 * table point through DominoManager.CastRay, so expected positions come from the same ray the game
 * uses. The tests select freehand as tool 3, line as 4, semicircle as 5 and circle as 6. The last
 * test lowers the free limit to see extra dominoes removed until the upgrade is bought.
 */
using UnityEngine;
using Xunit;

public class ToolTests : GameTest
{
    static Vector3 Table(float x, float y)
    {
        return DominoManager.CastRay(new Vector3(x, y, 0));
    }

    [Fact]
    public void SingleTurnsTowardThePointerOnItsPointAndIsReleasedAsOneUndoStep()
    {
        // The pointer moves 60 pixels right while held, so the domino stays on the press point and
        // only turns.
        Play("mouse 640 360", "press", "frames 2", "mouse 700 360", "frames 4");
        Transform domino = Assert.Single(Dominoes());
        // A distance tolerance instead of equality absorbs float rounding in the ray hit.
        Assert.True(Vector3.Distance(Table(640, 360), domino.position) < 1e-4f);
        Assert.Equal(90f, domino.eulerAngles.y, 2);
        Assert.True(domino.GetComponent<Rigidbody>().isKinematic);

        // Release hands the body to physics and adds it to the count.
        Play("release", "frames 1");
        Assert.False(domino.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal("Creation: New creation, Dominoes: 1", dm.uiManager.infoText.text);
        Play("call UIManager Undo");
        Assert.Empty(Dominoes());
    }

    [Fact]
    public void APressOffTheTablePlacesNothing()
    {
        // Row 719 is the bottom of a 720-row screen, a point that lies off the table.
        Play("mouse 640 719", "press", "frames 2", "release", "frames 2");
        Assert.Empty(Dominoes());
    }

    [Fact]
    public void FreehandLaysATrailOneSpacingApartTurnedAlongTheDragAsOneUndoStep()
    {
        Play("call UIManager SelectTool 3", "drag 540 300 740 300 40");
        Transform[] dominoes = Dominoes();
        // More than five pieces shows the 200-pixel drag laid a trail, not a single domino.
        Assert.True(dominoes.Length > 5);
        for (int i = 1; i < dominoes.Length; i++)
        {
            Assert.True(Vector3.Distance(dominoes[i - 1].position, dominoes[i].position) >= DominoManager.dominoDistance);
            // Only the earlier domino of each pair is checked for rotation, so the last one's turn
            // is not tested.
            Assert.Equal(90f, dominoes[i - 1].eulerAngles.y, 2);
        }
        Play("call UIManager Undo");
        Assert.Empty(Dominoes());
    }

    [Fact]
    public void LineLaysEvenlySpacedDominoesFacingTheEndWithAPreviewLine()
    {
        Vector3 a = Table(540, 300);
        Vector3 b = Table(740, 300);
        // The preview renderer is found by its scene name before any input is played.
        LineRenderer line = GameObject.Find("Line Renderer").GetComponent<LineRenderer>();
        Play("call UIManager SelectTool 4", "mouse 540 300", "press", "frames 1", "mouse 740 300", "frames 6");
        // While held, the preview runs from the press point to the pointer.
        Assert.Equal(a, line.GetPosition(0));
        Assert.Equal(b, line.GetPosition(1));

        Play("release", "frames 1");
        Transform[] dominoes = Dominoes();
        // For example, a 2.0 distance with a dominoDistance of 0.3 gives (int)6.67 + 1 = 7
        // dominoes.
        Assert.Equal((int)(Vector3.Distance(a, b) / DominoManager.dominoDistance) + 1, dominoes.Length);
        Assert.Equal(a, dominoes[0].position);
        for (int i = 1; i < dominoes.Length; i++)
        {
            // In that example the expected gap is 2.0 / 7 ≈ 0.286, slightly under dominoDistance,
            // so the last domino stops short of the end point.
            Assert.Equal(Vector3.Distance(a, b) / dominoes.Length, Vector3.Distance(dominoes[i - 1].position, dominoes[i].position), 4);
        }
        Assert.All(dominoes, d => Assert.Equal(90f, d.eulerAngles.y, 2));
        // After release, the preview's end point is back at zero.
        Assert.Equal(Vector3.zero, line.GetPosition(1));
        Play("call UIManager Undo");
        Assert.Empty(Dominoes());
    }

    [Theory]
    [InlineData(5, 1)]
    [InlineData(6, 2)]
    public void SemicircleAndCircleAreCentredOnThePressPointWithTheDragAsRadius(int tool, int halves)
    {
        Vector3 centre = Table(640, 300);
        Vector3 pointer = Table(700, 300);
        float radius = Vector3.Distance(centre, pointer);
        Play("call UIManager SelectTool " + tool, "mouse 640 300", "press", "frames 1", "mouse 700 300", "frames 6");
        Assert.Equal(pointer, GameObject.Find("Line Renderer").GetComponent<LineRenderer>().GetPosition(1));

        Play("release", "frames 1");
        Transform[] dominoes = Dominoes();
        // The arc is π·r long for a semicircle and 2π·r for a circle. With r = 1.0 and a
        // dominoDistance of 0.3, that gives 11 and 21 dominoes.
        Assert.Equal((int)(Mathf.PI * halves * radius / DominoManager.dominoDistance) + 1, dominoes.Length);
        Assert.All(dominoes, d => Assert.Equal(radius, Vector3.Distance(centre, d.position), 4));
        Assert.Equal(pointer, dominoes[0].position);
        // Each domino faces along the circle, across its radius.
        foreach (Transform d in dominoes)
        {
            Vector3 facing = d.rotation * Vector3.forward;
            // The xz dot product of the forward axis with the offset from the centre is zero when
            // the domino stands across its radius.
            Assert.Equal(0, facing.x * (d.position.x - centre.x) + facing.z * (d.position.z - centre.z), 4);
        }
        Play("call UIManager Undo");
        Assert.Empty(Dominoes());
    }

    [Fact]
    public void PastTheFreeLimitTheUpgradeDialogShowsAndTheExtraDominoesGoUnlessPremium()
    {
        // A limit of five makes a nine-step line overrun it.
        DominoManager.maxDominoes = 5;
        Play("call UIManager SelectTool 4", "drag 540 300 740 300 9");
        Assert.Equal("You have run out of dominoes.", dm.uiManager.dialogManager.textReason.text);
        Play("frames 5");
        // The extra dominoes are gone a few frames later, leaving exactly the limit.
        Assert.Equal(5, Dominoes().Length);
        Assert.Equal("Creation: New creation, Dominoes: 5", dm.uiManager.infoText.text);

        BuyUpgrade();
        Play("drag 540 300 740 300 9", "frames 5");
        // Once bought, a full line is added on top of the five kept before.
        Assert.Equal(5 + (int)(Vector3.Distance(Table(540, 300), Table(740, 300)) / DominoManager.dominoDistance) + 1, Dominoes().Length);
    }
}
