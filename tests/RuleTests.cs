/*
 * Tests that drive the game through the GameTest host (Launch, Relaunch, Host.Run, Host.Wait) and
 * check play rules, scoring, geometry helpers, saved progress, bonus timing, unlocking and
 * analytics. Play tests launch a level with an adjusted player profile, then call GameLogic or
 * simulate clicks and count raised events or read on-screen text. Geometry tests call LineUtil and
 * Triangulator directly on small hand-built shapes. Meta tests rely on state that survives a
 * Relaunch or a second Launch, such as PlayerPrefs and saved progress.
 */
using System;
using System.Linq;
using Assets.Core.HyperEngine.Scripts.Engine;
using Assets.Game.Scripts.Logic;
using Assets.Game.Scripts.Shape;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class PlayRuleTests : GameTest
{
    [Fact]
    public void FishSelected_EmptyThenBlackThenTooFewThenColours_LargestFishHosts()
    {
        Launch(p => p.Level = 2);
        // One counter per catch event, so each selection below can be checked for exactly which
        // outcome it raised.
        int bad = 0, mismatch = 0, match = 0;
        GameLogic.CaughtBadFish += () => bad++;
        GameLogic.CaughtIncompatibleFish += () => mismatch++;
        GameLogic.CaughtFishMatch += f => match++;
        var red = FishOf(0);
        var blue = FishOf(1);

        // Null and empty selections raise nothing; the three-fish mix holds a black fish (group
        // -1) and counts only as bad, not as a colour mismatch.
        GameLogic.FishSelected(null);
        GameLogic.FishSelected(new Fish[0]);
        GameLogic.FishSelected(new[] { red[0], blue[0], FishOf(-1)[0] });
        Assert.Equal((1, 0, 0), (bad, mismatch, match));
        // A single fish raises nothing, while two colours raise the mismatch event.
        GameLogic.FishSelected(new[] { red[0] });
        GameLogic.FishSelected(new[] { red[0], blue[0] });
        Assert.Equal((1, 1, 0), (bad, mismatch, match));

        GameLogic.FishSelected(new[] { red[0], red[1] });
        // The wait lets the first merge finish before the next selection uses red[0] again.
        Host.Wait(1);
        // red[0] is listed second here yet survives at size 3, while red[1] and red[2] are
        // destroyed and compare equal to null under Unity.
        GameLogic.FishSelected(new[] { red[2], red[0] });
        Host.Wait(1);
        Assert.Equal(2, match);
        Assert.Equal(3, red[0].Size);
        Assert.True(red[1] == null && red[2] == null);
    }

    [Fact]
    public void ScoreLogic_MatchScoresTriangularTens_ClearedPaysHundredPerSize()
    {
        // Match sizes 2 to 6 score 10, 30, 50, 70 and 100; clearing a size-3 fish pays 300.
        Assert.Equal(new[] { 10, 30, 50, 70, 100 }, new[] { 2, 3, 4, 5, 6 }.Select(ScoreLogic.GetScoreFromMatch));
        Assert.Equal(300, ScoreLogic.GetScoreFromClearedFish(3));
    }

    [Fact]
    public void LevelFormula_FarBeyondTheData_CapsColoursBlackFishAndRocks()
    {
        Launch(p => p.Level = 10);
        // At level 10 each of the five colour groups has 5 fish, the black group has 3, and 3
        // rocks are placed.
        Assert.Equal(new[] { 5, 5, 5, 5, 5, 3 }, new[] { 0, 1, 2, 3, 4, -1 }.Select(g => FishOf(g).Length));
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Fish>().Count(f => f.isRock));
    }

    [Fact]
    public void Drawing_StrokeWithFewerThanMinimumPointsNeverCloses()
    {
        Launch();
        // After this short stroke the selection shape stays inactive.
        DrawLoop(Vector3.zero, 3, 3);
        Assert.False(Find("SelectionShape").GetComponent<PhysicsShapeCreator>().IsActive);
    }

    [Fact]
    public void LineIntersection_CrossingAndTouching_NotDisjointMissedParallelOrCollinear()
    {
        // The first two pairs cross or touch and report true; the rest are disjoint, stop short,
        // parallel or collinear overlapping, and all report false.
        Assert.True(LineUtil.LineIntersection(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0)));
        Assert.True(LineUtil.LineIntersection(new Vector2(0, 0), new Vector2(2, 0), new Vector2(1, 0), new Vector2(1, 2)));
        Assert.False(LineUtil.LineIntersection(new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 1), new Vector2(3, 1)));
        Assert.False(LineUtil.LineIntersection(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(0.9f, 1.2f)));
        Assert.False(LineUtil.LineIntersection(new Vector2(0, 0), new Vector2(2, 2), new Vector2(1, 0), new Vector2(3, 2)));
        Assert.False(LineUtil.LineIntersection(new Vector2(0, 0), new Vector2(2, 2), new Vector2(1, 1), new Vector2(3, 3)));
    }

    /// <summary>
    /// Sums half the absolute cross product of each index triple, so the total is the same for
    /// either winding; for (0,0),(1,0),(0,1) it gives 1/2 = 0.5.
    /// </summary>
    static float Area(Vector2[] points, int[] triangles) => Enumerable.Range(0, triangles.Length / 3).Sum(t =>
    {
        Vector2 a = points[triangles[3 * t]], b = points[triangles[3 * t + 1]], c = points[triangles[3 * t + 2]];
        return Math.Abs((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2;
    });

    [Fact]
    public void Triangulate_EitherWinding_ConcaveWithoutCoveringTheNotch_TooFewPointsEmpty()
    {
        var square = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
        // Six indices means two triangles for the square; the reversed copy must still cover area
        // 1 to four decimal places.
        Assert.Equal(6, new Triangulator(square).Triangulate().Length);
        var clockwise = square.Reverse().ToArray();
        Assert.Equal(1, Area(clockwise, new Triangulator(clockwise).Triangulate()), 4);

        var ell = new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) };
        var triangles = new Triangulator(ell).Triangulate();
        // Twelve indices means four triangles over six vertices, and area 3 equals the 2x2 square
        // minus the 1x1 notch, so no triangle spans the notch.
        Assert.Equal(12, triangles.Length);
        Assert.Equal(3, Area(ell, triangles), 4);
        // Two points give an empty index array.
        Assert.Empty(new Triangulator(square.Take(2).ToArray()).Triangulate());
    }

    [Fact]
    public void HighScore_RaisedOnlyOnceReached_KeptForTheLobby()
    {
        Launch(p => { p.Level = 2; p.HighScore = 15; });
        // Catching two red fish gives 10, below the stored 15, so the high score stays; the next
        // pair brings the total to 20 and raises it.
        Catch(FishOf(0).Take(2).ToArray());
        Assert.Equal(15, PlayerProgression.GetPlayerProgress(true).HighScore);
        Catch(FishOf(1).Take(2).ToArray());
        Assert.Equal(20, PlayerProgression.GetPlayerProgress(true).HighScore);

        Relaunch();
        // After Relaunch the lobby shows the saved 20.
        Assert.Equal("20", TextOf("HighScore"));
    }

    /// <summary>
    /// Catches the same black fish three times.
    /// </summary>
    void LoseAllLives()
    {
        var black = FishOf(-1)[0];
        for (int i = 0; i < 3; i++)
            Catch(black);
    }

    [Fact]
    public void Continue_OfferRunsOutToGameOver_DestroyedGameNoLongerAnswersIt()
    {
        Launch();
        LoseAllLives();
        // Waiting 4 seconds lets the continue offer lapse, so only the game-over screen remains.
        Host.Wait(4);
        Assert.Null(Find("ContinueScreen"));
        Assert.NotNull(Find("GameOverScreen"));

        Host.Run("click PlayAgain");
        Host.Wait(2);
        LoseAllLives();
        Host.Wait(4);
        Assert.NotNull(Find("GameOverScreen"));
        // Exactly two interstitial lines in the output, one per game over, with none extra from
        // the first game.
        Assert.Equal(2, Output.ToString().Split("[ad] interstitial shown").Length - 1);
    }
}

public class MetaRuleTests : GameTest
{
    [Fact]
    public void Bonus_RefusedUntilItsTime_CountdownEndsReady()
    {
        Launch();
        // The first claim succeeds and leaves 1000 saved coins; an immediate second claim is
        // refused and the next bonus lies about ten minutes ahead.
        Assert.True(BonusManager.TryClaimBonus());
        Assert.False(BonusManager.TryClaimBonus());
        Assert.Equal(1000, Saved().Currency);
        Assert.InRange((BonusManager.GetNextBonusTime() - DateTime.Now).TotalMinutes, 9.9, 10);

        // Stores the next bonus moment as DateTime ticks 4.5 seconds ahead, so after Relaunch the
        // button starts disabled and counting down.
        PlayerPrefs.SetString("NextBonusTime", DateTime.Now.AddSeconds(4.5).Ticks.ToString());
        Relaunch();
        Assert.False(Find("ClaimBonus").GetComponent<Button>().interactable);
        Assert.NotEqual("READY!", TextOf("BonusTime"));
        Host.Wait(4);
        Assert.True(Find("ClaimBonus").GetComponent<Button>().interactable);
        Assert.Equal("READY!", TextOf("BonusTime"));
    }

    [Fact]
    public void Unlock_RefusedWithoutCoinsEvenWhenCalled_ComingSoonWhenAllOwned()
    {
        // With 999 coins the button is disabled, and calling OnClickedUnlock directly still leaves
        // the count at 1/4 and the coins at 999.
        Launch(p => p.Currency = 999);
        Host.Run("click Collection");
        Host.Wait(0.2f);
        Assert.False(Find("Unlock").GetComponent<Button>().interactable);
        UnityEngine.Object.FindObjectOfType<CollectionScreen>().OnClickedUnlock();
        Assert.Equal("Collected 1/4", TextOf("CollectedCount"));
        Assert.Equal(999, PlayerProgression.GetPlayerProgress(true).Currency);

        Host.Run("quit");
        // Owning the three remaining avatars gives 4/4, the coming-soon label and a disabled
        // button even with 5000 coins.
        Launch(p => { p.Currency = 5000; p.Collectibles.AddRange(new[] { "Avatar02", "Avatar03", "Avatar04" }); });
        Host.Run("click Collection");
        Host.Wait(0.2f);
        Assert.Equal(("Collected 4/4", "More coming soon"), (TextOf("CollectedCount"), TextOf("UnlockLabel")));
        Assert.False(Find("Unlock").GetComponent<Button>().interactable);
    }

    [Fact]
    public void Analytics_ClickBeforeAnyShowIsZero_SessionsCountAcrossLaunches_EventIdsRestart_InstallIdKept()
    {
        // The sink collects events the game sends to its URL and is disposed when the test ends.
        using var sink = new EventSink();
        Launch(events: sink.Url);
        Host.Run("click IronSourceManager");
        Host.Run("quit");
        Launch(events: sink.Url);
        Host.Run("quit");

        // An ad click before any ad is shown reports Ad_Number 0; the two launches report sessions
        // 1 and 2, each with EventID 0 and the same JellyID.
        Assert.Equal(0, (int)sink.Named("Ad_Clicked").Single()["properties"]["Ad_Number"]);
        Assert.Equal(new[] { 1, 2 }, sink.Named("Session_Start").Select(e => (int)e["properties"]["SessionNumber"]));
        Assert.Equal(new[] { 0, 0 }, sink.Named("Session_Start").Select(e => (int)e["properties"]["EventID"]));
        Assert.Single(sink.Named("Session_Start").Select(e => (string)e["properties"]["JellyID"]).Distinct());
    }
}
