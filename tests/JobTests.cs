/*
 * Drives the game end to end through the host program, with one test per player-facing job.
 * GameTest's constructor clears the engine and PlayerPrefs, so each test starts from empty
 * progress unless Launch's setup sets fields before the first save. The tests act mostly through
 * Host commands (click, draw, wait, pause, quit) and sometimes move objects directly. They read
 * results back from scene objects found by name, from the captured console log, from PlayerPrefs
 * through Saved, or from events posted to an EventSink. Relaunch keeps PlayerPrefs, so tests that
 * relaunch check what a quit left saved.
 */
using System.Linq;
using Assets.Game.Scripts.Entities;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, through the scenes as the host program builds them.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Gives build indices in load order, and the first entry is the scene GetActiveScene reports,
    /// so { 3, 2 } means scene 3 stayed first while scene 2 was loaded beside it.
    /// </summary>
    static int[] LoadedScenes() => Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).buildIndex).ToArray();

    [Fact]
    public void Start_LoadsSharedUiAndGameBehindLobby_BackButtonOnlyOutsideLobbyAndGame()
    {
        // Currency set before the first save is what the coin label shows, with a thousands comma.
        Launch(p => p.Currency = 2500);

        Assert.Equal(new[] { 3, 2 }, LoadedScenes());
        Assert.Equal("2,500", TextOf("Coins"));
        Assert.Null(Find("BackToLobby"));

        Host.Run("click Collection");
        // Scene loads and unloads are queued until the next frame, so each click is followed by a
        // short wait before the scene list is read; scene 2 is swapped for scene 1 while scene 3
        // stays first.
        Host.Wait(0.2f);
        Assert.Equal(new[] { 3, 1 }, LoadedScenes());
        Assert.NotNull(Find("BackToLobby"));

        Host.Run("click BackToLobby");
        Host.Wait(0.2f);
        Assert.Equal(new[] { 3, 2 }, LoadedScenes());
        Assert.Null(Find("BackToLobby"));
    }

    [Fact]
    public void Terms_ShowUntilAgreedOnce_LinksOpenTheirAddresses()
    {
        Launch();
        Host.Run("click Terms");
        Host.Run("click Privacy");
        // Application.OpenURL only logs the address, so the captured console output is where the
        // opened links appear.
        Assert.Contains("[open url] https://example.com/terms-of-service", Output.ToString());
        Assert.Contains("[open url] https://example.com/privacy-policy", Output.ToString());

        // Relaunch keeps PlayerPrefs, and the first run only opened the links without agreeing, so
        // the popup must come back.
        Relaunch();
        Assert.NotNull(Find("TermsPopup"));
        Host.Run("click Agree");
        Host.Wait(0.1f);
        Assert.Null(Find("TermsPopup"));

        // The agreement was saved before this quit, so the next start skips the popup.
        Relaunch();
        Assert.Null(Find("TermsPopup"));
    }
}

public class LobbyJobTests : GameTest
{
    [Fact]
    public void Lobby_ShowsHighScore_ClaimsReadyBonusWithCountingCoins_ThenCountsDown()
    {
        Launch(p => p.HighScore = 1234);
        Assert.Equal("1,234", TextOf("HighScore"));
        Assert.Equal("READY!", TextOf("BonusTime"));

        // About 0.4 s after the claim the label is still counting, somewhere from 1 to 999; one
        // more second brings it to 1,000, which is also the saved currency.
        Host.Run("click ClaimBonus");
        Host.Wait(0.4f);
        int shown = int.Parse(TextOf("Coins").Replace(",", ""));
        Assert.InRange(shown, 1, 999);
        Host.Wait(1);
        Assert.Equal("1,000", TextOf("Coins"));
        Assert.Equal(1000, Saved().Currency);
        Assert.False(Find("ClaimBonus").GetComponent<Button>().interactable);
        // Roughly 1.4 s have passed since the claim, and by then the countdown reads 09:59 and the
        // button is disabled.
        Assert.Equal("09:59", TextOf("BonusTime"));
    }

    [Fact]
    public void Lobby_FirstTouchHidesButtons_PlayKeepsTheGame()
    {
        Launch();
        var animator = Find("LobbyButtons").GetComponent<Animator>();
        Host.Run("click Play");
        Host.Wait(0.2f);
        Assert.Null(animator.trigger);
        Assert.NotNull(Find("GameManager"));

        // The earlier Play click left the animator with no trigger, and only this drawn stroke
        // sets Hide.
        Host.Run("draw 100 100 120 120");
        Assert.Equal("Hide", animator.trigger);
    }

    [Fact]
    public void Sound_ButtonAndToggleSwitchSound_KeptForNextLaunch()
    {
        Launch();
        Host.Run("click Sound");
        // The sound button mutes the listener at once and swaps its sprite to SoundOff.
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("SoundOff", Find("Sound").GetComponent<Image>().sprite.name);

        Relaunch();
        // Mute survives a quit: volume and toggle both start off, and clicking the toggle restores
        // volume 1 and writes 1 under SoundSettings.
        Assert.Equal(0, AudioListener.volume);
        Assert.False(Find("SoundToggle").GetComponent<Toggle>().isOn);
        Host.Run("click SoundToggle");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("SoundSettings"));
    }

    [Fact]
    public void Tutorial_ShowsUntilFinished_OnceForGood()
    {
        Launch();
        Assert.NotNull(Find("MiniTutorial"));
        Host.Run("click TutorialButton");
        Assert.Null(Find("MiniTutorial"));
        // Finishing the tutorial is saved at once, before any quit.
        Assert.True(Saved().DidTurorial);

        Relaunch();
        Assert.NotNull(Find("GameManager"));
        Assert.Null(Find("MiniTutorial"));
    }
}

public class PlayJobTests : GameTest
{
    [Fact]
    public void Drawing_LoopThatCrossesItselfOrEndsNearStartSelects_ColourTellsResult()
    {
        Launch();
        var shape = Find("SelectionShape");
        var creator = shape.GetComponent<PhysicsShapeCreator>();

        var material = shape.GetComponent<MeshRenderer>().material;
        // Half a turn of radius 3 about (0, 5) runs from angle 0 to π over 17 points, so the
        // stroke neither crosses itself nor returns, ending 6 units from its start, and nothing is
        // selected.
        DrawLoop(new Vector3(0, 5), 3, 16, 0.5f);
        Assert.False(creator.IsActive);

        // A stroke of 1.5 turns ends at 3π, so it passes over its own first half and the loop
        // around group 0 selects.
        Encircle(1.5f, FishOf(0));
        Assert.True(creator.IsActive);
        Host.Wait(0.1f);
        // A tenth of a second later the shape is green and partly transparent, and half a second
        // after that it is inactive again.
        Assert.Equal((0f, 1f), (material.color.r, material.color.g));
        Assert.InRange(material.color.a, 0.01f, 0.99f);
        Host.Wait(0.5f);
        Assert.False(creator.IsActive);

        // A 0.8-turn stroke around the black fish is checked for red instead of green.
        Encircle(0.8f, FishOf(-1));
        Host.Wait(0.1f);
        Assert.Equal((1f, 0f), (material.color.r, material.color.g));
    }

    [Fact]
    public void Catching_MergesOneColour_MismatchAndBlackFishAndSingleFishDoNot()
    {
        Launch();
        // A single fish, a pair of two colours and a black fish each score nothing, and group 0
        // still has two fish afterwards.
        var black = FishOf(-1)[0];
        Catch(FishOf(0)[0]);
        Catch(FishOf(0)[0], FishOf(1)[0]);
        Assert.Contains("[sound] MismatchSound", Output.ToString());
        Catch(black);
        Assert.Contains("[sound] BadFishSound", Output.ToString());
        Assert.Equal("0", TextOf("Score"));
        Assert.Equal(2, FishOf(0).Length);

        var pair = FishOf(0);
        // Two fish of one colour become one fish of size 2, score 10 and log the merge sound at
        // pitch 1.30.
        Catch(pair);
        Assert.Single(FishOf(0));
        Assert.Equal(2, FishOf(0)[0].Size);
        Assert.Equal("10", TextOf("Score"));
        Assert.Contains("[sound] MergeSound (pitch 1.30", Output.ToString());
        Assert.Equal("10", TextOf("FishScore"));
    }
}

public class LevelJobTests : GameTest
{
    static int[] Counts() => new[] { FishOf(0).Length, FishOf(1).Length, FishOf(2).Length, FishOf(-1).Length };

    [Fact]
    public void Levels_ClearedLevelPaysBonus_NextFromDataThenFormula_SavedWithIndicatorAndInterstitial()
    {
        // Level 3 starts with three fish in each of colour groups 0 to 2 and two black fish.
        Launch(p => p.Level = 3);
        Assert.Equal(new[] { 3, 3, 3, 2 }, Counts());
        Assert.Equal(("3", "4"), (TextOf("Level"), TextOf("NextLevel")));

        Catch(FishOf(0));
        // After the first group is caught the level bar reads 2/9, compared to three decimals.
        Assert.Equal(2f / 9, Find("LevelProgress").GetComponent<Image>().fillAmount, 3);
        Catch(FishOf(1));
        // No interstitial appears before the level is cleared.
        Assert.DoesNotContain("[ad] interstitial shown", Output.ToString());
        Catch(FishOf(2));
        // Seven seconds cover the level change before the next level's fish, texts, save and ad
        // log are read.
        Host.Wait(7);

        Assert.Equal("990", TextOf("Score"));
        // Level 4 brings five fish of each colour and three black fish.
        Assert.Equal(new[] { 5, 5, 5, 3 }, Counts());
        Assert.Equal(("4", "5"), (TextOf("Level"), TextOf("NextLevel")));
        Assert.Equal(0, Find("LevelProgress").GetComponent<Image>().fillAmount);
        Assert.Equal(4, Saved().Level);
        Assert.Contains("[ad] interstitial shown", Output.ToString());
        // Engine.objects is searched directly because Find skips objects not active in the
        // hierarchy, and Single also requires exactly one such text.
        Assert.Equal("Level 4", Engine.objects.Single(o => o.name == "LevelUpText").GetComponent<Text>().text);
        Assert.True(Find("LevelUpParticles").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void Fish_SwimWrapAtEdges_SteerAwayFromRocks()
    {
        Launch(p => p.Level = 3);
        // Exactly one rock exists at level 3, and its sprite is one of three rock images.
        var rock = Object.FindObjectsOfType<Fish>().Single(f => f.isRock);
        Assert.Contains(rock.GetComponent<SpriteRenderer>().sprite.name, new[] { "Rock1", "Rock2", "Rock3" });
        var steered = FishOf(0)[0];
        var free = FishOf(0)[1];
        // Both fish get the same _maxRotationDegrees, so nearness to the rock is the only
        // difference between them.
        Engine.SetField(steered, "_maxRotationDegrees", 0f);
        Engine.SetField(free, "_maxRotationDegrees", 0f);
        Host.Wait(1);
        // The rock sits at (0, 5), straight ahead of the steered fish at (-3, 5), while the free
        // fish swims the same heading at y = -5.
        rock.transform.position = new Vector3(0, 5);
        steered.transform.position = new Vector3(-3, 5);
        free.transform.position = new Vector3(-3, -5);
        steered.transform.eulerAngles = free.transform.eulerAngles = Vector3.zero;

        Host.Wait(0.5f);
        Assert.Equal(0, free.transform.eulerAngles.z);
        // Heading 0 points along +x, so in 0.5 s the free fish moves from -3 to between -0.7 and
        // -0.4, about 4.6 to 5.2 units a second, without turning, while the steered fish has
        // turned.
        Assert.InRange(free.transform.position.x, -0.7f, -0.4f);
        Assert.NotEqual(0, steered.transform.eulerAngles.z);

        // Placed 1.5 past the right edge, the fish must reappear within 1.5 of the left edge one
        // short frame later.
        free.transform.position = new Vector3(FishSpawner.instance.WorldBounds.xMax + 1.5f, -5);
        Host.Wait(0.02f);
        Assert.InRange(free.transform.position.x, FishSpawner.instance.WorldBounds.xMin - 1.5f, FishSpawner.instance.WorldBounds.xMin);
    }

    [Fact]
    public void Coins_FallEverySoManyCaughtFish_LoopCollectsOne()
    {
        Launch(p => p.Level = 3);
        Catch(FishOf(0));
        // One caught group drops no coin; after the second group and two seconds, three coins
        // exist and are falling.
        Assert.Empty(Object.FindObjectsOfType<CurrencyObject>());
        Catch(FishOf(1));
        Host.Wait(2);
        Assert.Equal(3, Object.FindObjectsOfType<CurrencyObject>().Length);
        var coin = Object.FindObjectsOfType<CurrencyObject>()[0];
        float y = coin.transform.position.y;
        Host.Wait(0.1f);
        Assert.True(coin.transform.position.y < y);

        Catch(coin);
        Host.Wait(0.2f);
        // Assert.Null would still see a live reference here, whereas the engine's == treats a
        // destroyed object as null.
        Assert.True(coin == null);
        // The collected coin adds 1,000 to the shown and saved currency.
        Assert.Equal("1,000", TextOf("Coins"));
        Assert.Equal(1000, Saved().Currency);
    }

    [Fact]
    public void Lives_LastLostOffersContinueOnce_ThenGameOverWithScores_PlayAgain()
    {
        Launch(p => p.HighScore = 70);
        var black = FishOf(-1)[0];
        // Two black catches cost lives without a continue offer, and the third opens it with score
        // 0 and a fill between one half and nine tenths.
        Catch(black);
        Catch(black);
        Assert.Null(Find("ContinueScreen"));
        Catch(black);
        Assert.Equal("0", TextOf("ContinueScore"));
        Assert.InRange(Find("ContinueFillFront").GetComponent<Image>().fillAmount, 0.5f, 0.9f);

        Host.Run("click Continue");
        Assert.Null(Find("ContinueScreen"));
        Assert.True(ShapeDrawingController.instance.enabled);
        // Continue is offered only once, so this loss goes straight to game over, showing score 0
        // and the preset high score 70 with drawing switched off.
        Catch(black);
        Assert.Null(Find("ContinueScreen"));
        Assert.Equal(("0", "70"), (TextOf("GameOverScore"), TextOf("GameOverHighScore")));
        Assert.False(ShapeDrawingController.instance.enabled);

        var gameManager = Find("GameManager");
        Host.Run("click PlayAgain");
        Host.Wait(2);
        // The old GameManager counts as null once destroyed, and a new one has been built in its
        // place.
        Assert.True(gameManager == null);
        Assert.NotNull(Find("GameManager"));
        Assert.Null(Find("GameOverScreen"));
        Assert.True(ShapeDrawingController.instance.enabled);
    }
}

public class MetaJobTests : GameTest
{
    [Fact]
    public void Collection_FirstOwned_OwnedSelects_RandomLockedUnlockedForPrice_Counts()
    {
        Launch(p => p.Currency = 1500);
        Host.Run("click Collection");
        Host.Wait(0.2f);
        Assert.Equal("Collected 1/4", TextOf("CollectedCount"));
        Assert.Equal("1,000", TextOf("UnlockPrice"));

        Host.Run("click CollectionItem(Clone) 2");
        Assert.Null(Find("SelectedAvatar").GetComponent<Image>().sprite);
        Host.Run("click CollectionItem(Clone) 1");
        Assert.Equal("Avatar01", Find("SelectedAvatar").GetComponent<Image>().sprite.name);
        Assert.NotNull(Find("Selected"));
        Assert.Equal("Avatar01", Saved().SelectedCollectible);

        Host.Run("click Unlock");
        Assert.Equal("Collected 2/4", TextOf("CollectedCount"));
        Assert.Equal(2, Saved().Collectibles.Count);
        Assert.Equal(500, Saved().Currency);
        Assert.False(Find("Unlock").GetComponent<Button>().interactable);
        Assert.Equal("Unlock random", TextOf("UnlockLabel"));
    }

    [Fact]
    public void Progress_KeptAcrossLaunchesOfTheProgram()
    {
        string directory = System.IO.Directory.CreateTempSubdirectory().FullName;
        // The program runs as its own process twice in one temporary working directory, where
        // PlayerPrefs.txt carries progress between runs; the first run agrees, claims the bonus,
        // finishes the tutorial and quits.
        Start(directory, "click Agree\nclick ClaimBonus\nwait 3\nclick TutorialButton\nquit\n");
        string second = Start(directory, "wait 1\nlook\n");

        // The look command lists objects with their position and text, and the second run must
        // show the 1,000 claimed coins, level 1, and neither the terms popup nor the tutorial.
        Assert.Contains("Coins @ 900,1850 \"1,000\"", second);
        Assert.Contains("Level @ 300,1700 \"1\"", second);
        Assert.DoesNotContain("TermsPopup", second);
        Assert.DoesNotContain("MiniTutorial", second);
        // Keys and values are escaped in the file, so these plain names are searched in its raw
        // text.
        string prefs = System.IO.File.ReadAllText(System.IO.Path.Combine(directory, "PlayerPrefs.txt"));
        Assert.Contains("Avatar01", prefs);
        Assert.Contains("GameData", prefs);
    }

    static string Start(string directory, string input)
    {
        // NoServer sends event posts to loopback port 9, and both runs get the same seed.
        var start = new System.Diagnostics.ProcessStartInfo("dotnet", $"\"{typeof(Example.Host).Assembly.Location}\" --events {NoServer} --seed 3")
        {
            WorkingDirectory = directory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        using var process = System.Diagnostics.Process.Start(start);
        process.StandardInput.Write(input);
        // Closing input after the script leaves the program no further commands to read.
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        // Each run gets at most 60 seconds to exit.
        Assert.True(process.WaitForExit(60000));
        return output;
    }

    [Fact]
    public void Analytics_SessionAndLevelEventsAsBase64Json_LengthLessPause_MirroredToAttribution()
    {
        using var sink = new EventSink();
        Launch(events: sink.Url);
        Host.Run("pause");
        Host.Wait(10);
        Host.Run("resume");
        Host.Wait(2);
        Host.Run("quit");

        // Posts arrive concurrently, so events are sorted by EventID before their order is
        // checked.
        var events = sink.Events.OrderBy(e => (int)e["properties"]["EventID"]).ToArray();
        Assert.Equal(new[] { "Session_Start", "Level_Up", "Session_End" }, events.Select(e => (string)e["event"]));
        Assert.Equal(new[] { 0, 1, 2 }, events.Select(e => (int)e["properties"]["EventID"]));
        Assert.All(sink.Events, e => Assert.Equal("fish-loops", (string)e["properties"]["GameID"]));
        // Every event carries one shared, non-null JellyID.
        Assert.NotNull(Assert.Single(sink.Events.Select(e => (string)e["properties"]["JellyID"]).Distinct()));
        Assert.Equal(1, (int)sink.Named("Level_Up")[0]["properties"]["Level"]);
        // The session length is 4: two seconds waited in Launch plus two after resume, without the
        // ten paused seconds.
        Assert.Equal(4, (int)sink.Named("Session_End")[0]["properties"]["SessionLength"]);
        Assert.Contains("[attribution] Level Reached: Player_Level=1", Output.ToString());
    }

    [Fact]
    public void Analytics_AdEventsNumberedPerLaunch()
    {
        using var sink = new EventSink();
        Launch(events: sink.Url);
        var black = FishOf(-1)[0];
        // Three black catches bring up the continue offer, then Continue, one more loss and a
        // click on IronSourceManager follow before quitting.
        for (int i = 0; i < 3; i++)
            Catch(black);
        Host.Run("click Continue");
        Catch(black);
        Host.Run("click IronSourceManager");
        Host.Run("quit");

        // Each of the four ad events must arrive exactly once, with Ad_Number 1.
        foreach (var name in new[] { "RV_Shown", "RV_Completed", "Ad_Shown", "Ad_Clicked" })
            Assert.Equal(1, (int)sink.Named(name).Single()["properties"]["Ad_Number"]);
        Assert.Equal("INTERSTITIAL", (string)sink.Named("Ad_Clicked")[0]["properties"]["Ad_Type"]);
        Assert.Contains("[attribution] RV Completed: RV_Number=1, Player_Level=1", Output.ToString());
        Assert.Contains("[attribution] INTERSTITIAL Clicked: Interstitial_Number=1, Player_Level=1", Output.ToString());
    }
}
