/*
 * Drives the whole game through the engine host, one xUnit test per behaviour. The constructor's
 * Start resets the engine onto a fresh temporary folder and routes Console output into a
 * StringWriter, where sounds, opened URLs, purchases and VK calls show up. It then loads the build
 * scene and runs one frame. Click and Wait advance the engine and return Program.Describe's text,
 * which Items splits into named lists. GameResourcesManager.Instance outlives Start, so levels set
 * before a restart carry into the new game. Dispose restores the console and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using net.priririx.ads;
using net.priririx.dotdouble;
using net.priririx.dotdouble.WWWRequest;
using net.priririx.Lang;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does, on a fresh engine and data folder, clicks the
/// scene's buttons and reads the screen and the scripts' state.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own folder. Share
    /// screenshots land here, which is why Dispose deletes it recursively.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory("dotdouble").FullName;
    private readonly TextWriter console = Console.Out;
    /// <summary>
    /// Start replaces this on each call, so anything logged before a restart is gone from Log.
    /// </summary>
    private StringWriter log;

    public GameTests()
    {
        Start();
    }

    public void Dispose()
    {
        EngineHost.Reset(null);
        Console.SetOut(console);
        Directory.Delete(folder, true);
    }

    private static GameResourcesManager Game
    {
        get { return GameResourcesManager.Instance; }
    }

    private string Log
    {
        get { return log.ToString(); }
    }

    private void Start()
    {
        // The engine is reset with the folder before the console is redirected, so only output
        // from this run's scene is captured.
        EngineHost.Reset(folder);
        log = new StringWriter();
        Console.SetOut(log);
        EngineHost.LoadScene(Scene.Build);
        // One frame lets the loaded scene's scripts set up the screen before a test reads it.
        EngineHost.Frame();
    }

    private void StartOnLevel(int level, int maxLevel)
    {
        // These are set on the surviving singleton before the restart, so the new game opens on
        // this level.
        Game.CurrentLevel = level;
        Game.MaxLevel = maxLevel;
        Start();
    }

    private string Click(string name)
    {
        Program.Click(name);
        // The frame lets deferred work, such as a requested scene load, take effect before the
        // screen is described.
        EngineHost.Frame();
        return Program.Describe();
    }

    private string Wait(float seconds)
    {
        // Advances simulated time; tests wait 0.5 s for a level change after success and 1.1 s for
        // the avatar to arrive.
        EngineHost.Run(seconds);
        return Program.Describe();
    }

    // Two taps in a row: the second top dot lands on the first.
    private string GameOver()
    {
        Click("GameArea");
        return Click("GameArea");
    }

    private static string[] Items(string screen, string kind)
    {
        // Takes the first line starting with the kind and a colon, drops that prefix, then splits
        // on commas and trims. "Buttons: GameArea, Home" gives ["GameArea", "Home"], and an empty
        // list gives [""]. First throws if the kind is absent.
        return screen.Split('\n').First(l => l.StartsWith(kind + ":")).Substring(kind.Length + 1).Split(',').Select(s => s.Trim()).ToArray();
    }

    [Fact]
    public void GameStartsOnLevelOneInPlay()
    {
        string screen = Program.Describe();
        Assert.Equal(new[] { "ActiveGame" }, Items(screen, "Panels"));
        Assert.Contains("currentLevelText \"1 / 1200\"", screen);
        Assert.Equal(new[] { "GameArea", "Home" }, Items(screen, "Buttons"));
    }

    [Fact]
    public void OneTapClearsLevelOneAndTheLevelIsKept()
    {
        // A single tap clears level one. The level only advances after the 0.5 s wait, and the
        // restart proves it was saved.
        Click("GameArea");
        Assert.Contains("Sound: Success", Log);
        Wait(0.5f);
        Assert.Equal(2, Game.CurrentLevel);
        Assert.Equal(2, Game.MaxLevel);

        Start();
        Assert.Contains("currentLevelText \"2 / 1200\"", Program.Describe());
        Assert.Equal(2, Game.MaxLevel);
    }

    [Fact]
    public void HitEndsTheLevelAndTheSecondOffersUnlock()
    {
        // On level two the first loss only loads a rewarded video, and the second also adds the
        // Unlock button.
        StartOnLevel(2, 2);
        string screen = GameOver();
        Assert.Contains("Sound: Fail", Log);
        Assert.Equal(1, Game.CountGameOverOnLevel);
        Assert.True(FyberIntegration.Instance.IsLoadedRewardedVideoAd);
        Assert.DoesNotContain("Unlock", Items(screen, "Buttons"));

        Game.IsSoundEnable = false;
        // Clearing the log stops the earlier "Sound: Fail" from failing the check that nothing
        // plays while sound is off.
        log.GetStringBuilder().Clear();
        screen = GameOver();
        Assert.Equal(2, Game.CountGameOverOnLevel);
        Assert.Equal(2, Game.CurrentLevel);
        Assert.Contains("Unlock", Items(screen, "Buttons"));
        Assert.DoesNotContain("Sound:", Log);
    }

    [Fact]
    public void UnlockAsksOnceThenPlaysTheVideo()
    {
        StartOnLevel(2, 2);
        GameOver();
        GameOver();
        // The popup appears only on the first Unlock. No keeps the level, Yes advances it after
        // the wait, and a later Unlock skips the popup.
        Assert.Contains("Popup", Items(Click("Unlock"), "Panels"));
        Assert.DoesNotContain("Popup", Items(Click("No"), "Panels"));
        Assert.Equal(2, Game.CurrentLevel);

        GameOver();
        Click("Unlock");
        Click("Yes");
        Wait(0.5f);
        Assert.Equal(3, Game.CurrentLevel);

        GameOver();
        GameOver();
        Assert.DoesNotContain("Popup", Items(Click("Unlock"), "Panels"));
        Wait(0.5f);
        Assert.Equal(4, Game.CurrentLevel);
    }

    [Fact]
    public void PrevAndNextMoveBetweenUnlockedLevels()
    {
        StartOnLevel(2, 3);
        string screen = Click("Prev");
        Assert.Contains("currentLevelText \"1 / 1200\"", screen);
        // On level one with max 3, Next is offered but Prev is not.
        Assert.Equal(new[] { "Next", "GameArea", "Home" }, Items(screen, "Buttons"));
        Assert.Contains("currentLevelText \"2 / 1200\"", Click("Next"));

        // With MaxLevel past the last level, Prev from level one wraps to 1200.
        StartOnLevel(1, 1201);
        Assert.Contains("currentLevelText \"1200 / 1200\"", Click("Prev"));
    }

    [Fact]
    public void HomeOpensTheMenuAndPlayGameReturns()
    {
        Assert.Equal(new[] { "MainMenu" }, Items(Click("Home"), "Panels"));
        Assert.Equal(new[] { "ActiveGame" }, Items(Click("PlayGame"), "Panels"));

        Click("Home");
        string screen = Click("Settings");
        Assert.Equal(new[] { "MainMenu", "Settings" }, Items(screen, "Panels"));
        // The menu and the settings panel each have a sound image and a NoAds button, so both are
        // counted.
        Assert.Equal(2, Items(screen, "Images").Count(i => i == "soundButtonImage soundOnSprite"));
        Assert.Equal(2, Items(screen, "Buttons").Count(b => b == "NoAds"));
    }

    [Fact]
    public void SoundButtonTurnsSoundOffAndOn()
    {
        Click("Home");
        Assert.Contains("soundButtonImage soundOffSprite", Click("Sound"));
        Assert.False(Game.IsSoundEnable);
        Assert.Equal(2, Items(Click("Settings"), "Images").Count(i => i == "soundButtonImage soundOffSprite"));
        Click("Menu");
        Assert.Contains("soundButtonImage soundOnSprite", Click("Sound"));
    }

    [Fact]
    public void PurchasesAnswerUnpaidUnlessMarkedPaid()
    {
        Click("Home");
        Click("NoAds");
        // Purchases fail until MarkPaid. The next NoAds click then succeeds and disables both
        // NoAds buttons.
        Assert.Contains("purchase of no_ads failed", Log);
        Click("Settings");
        Click("RestorePurchases");
        Assert.Contains("nothing to restore", Log);
        Assert.False(Game.IsNoAds);

        InAppManager.Instance.MarkPaid(InAppManager.pNoAds);
        string screen = Click("NoAds");
        Assert.True(Game.IsNoAds);
        Assert.Equal(2, Items(screen, "Buttons").Count(b => b == "NoAds (disabled)"));
    }

    [Fact]
    public void VkLoginFromPanelAndMenuAndLogout()
    {
        Click("Home");
        Click("VkPanel");
        string screen = Click("Login");
        // Names show upper-cased at once, but the avatar image stays empty until 1.1 s pass.
        Assert.Contains("firstNameLabel \"ANNA\", secondNameLabel \"ORLOVA\"", screen);
        Assert.Empty(Items(screen, "Images")[0]);
        Assert.Contains("avatarSprite https://vk.example/anna_200.jpg", Wait(1.1f));

        Assert.Contains("Login", Items(Click("Logout"), "Buttons"));
        Click("Menu");
        screen = Click("Login");
        // Logging in from the menu keeps the menu open instead of switching to the VK panel.
        Assert.Equal(new[] { "MainMenu" }, Items(screen, "Panels"));
        Assert.DoesNotContain("Login", Items(screen, "Buttons"));
        Assert.True(VkController.Instance.IsLogged);

        Click("VkPanel");
        Click("Logout");
        // Pointing VK_ACCOUNT at a missing file makes the login fail. The finally block clears it
        // so later tests log in normally.
        Environment.SetEnvironmentVariable("VK_ACCOUNT", Path.Combine(folder, "missing.json"));
        try
        {
            Assert.Contains("Login", Items(Click("Login"), "Buttons"));
            Assert.False(VkController.Instance.IsLogged);
        }
        finally
        {
            Environment.SetEnvironmentVariable("VK_ACCOUNT", null);
        }
    }

    [Fact]
    public void JoiningAGroupAsksThenOpensIt()
    {
        Click("Home");
        Click("VkPanel");
        Click("Login");
        string screen = Click("OurGroup");
        // The group message is built with Environment.NewLine as its format argument.
        Assert.Contains("MessageLabel \"" + LanguageManager.Instance.Format("SettingsScreen", "MessageVkGameGroup", Environment.NewLine), screen);
        screen = Click("Yes");
        // After Yes the group button's label changes to the Move text, and the next click opens
        // the group URL.
        Assert.Contains("groupOurVkGameButtonLabel \"" + LanguageManager.Instance.GetText("SettingsScreen", "Move") + "\"", screen);
        Click("OurGroup");
        Assert.Contains("Open URL: https://vk.com/club104124284", Log);
        Click("GameGroup");
        Assert.Contains("Open URL: https://vk.com/club78616012", Log);
    }

    [Fact]
    public void FriendsPanelListsPlayersAndInvitesOthers()
    {
        Click("Home");
        Click("VkPanel");
        Click("Login");
        string screen = Click("Friends");
        Assert.Contains("firstNameLabel \"IVAN\", secondNameLabel \"SOKOLOV\", bestScoreLabel \"37\"", screen);
        Assert.Equal(new[] { "Invite", "Back", "Menu" }, Items(screen, "Buttons"));

        // Invite asks first and sends nothing until Yes, which then disables the button.
        Assert.Contains("MessageLabel \"Invite OLGA LEBEDEVA to play?\"", Click("Invite"));
        Assert.DoesNotContain("invite sent", Log);
        Assert.Contains("Invite (disabled)", Items(Click("Yes"), "Buttons"));
        Assert.Contains("VK: invite sent to id1003", Log);
    }

    [Fact]
    public void RatingShowsLeaderboardAndShareSendsScreenshot()
    {
        // The share message is formatted with MaxLevel, so 7 appears in the sent text.
        Game.MaxLevel = 7;
        Click("Home");
        Click("RateTable");
        Assert.Contains("Leaderboard shown: " + GameServiceIds.GoogleLeaderboardBestScores, Log);

        Click("Share");
        string png = Directory.GetFiles(folder, "*.png").Single();
        // The saved file must start with the first four bytes of the PNG signature.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
        Assert.Contains("EXTRA_TEXT, " + LanguageManager.Instance.Format("GameOverScreen", "ShareMessage", "7"), Log);
        Assert.Contains("file://" + png, Log);
    }

    [Fact]
    public void ClearingTheLastLevelFinishesTheGame()
    {
        StartOnLevel(1200, 1200);
        GameOver();
        GameOver();
        Click("Unlock");
        // Unlocking level 1200 opens FinishGame and raises MaxLevel to 1201.
        string screen = Click("Yes");
        Assert.Equal(new[] { "FinishGame" }, Items(screen, "Panels"));
        Assert.Equal(1201, Game.MaxLevel);

        Click("RateUs");
        Click("Yes");
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=net.priririx.dotdouble", Log);

        // From FinishGame, Prev returns to level 1200. Next from 1200 goes back to FinishGame, and
        // Next again restarts at level one.
        Click("Prev");
        Assert.Contains("currentLevelText \"1200 / 1200\"", Wait(0.5f));
        Assert.Equal(new[] { "FinishGame" }, Items(Click("Next"), "Panels"));
        Click("Next");
        Assert.Contains("currentLevelText \"1 / 1200\"", Wait(0.5f));
    }

    [Fact]
    public void VkProfileJson()
    {
        VkProfile profile = new VkProfile { VkId = 5, FirstName = "Anna", LastName = "Orlova", AvatarLink = "a.jpg", MaxLevel = 9, IsBuyNoAds = true, IsMemberVkGameGroup = true, CurrentLevel = 3 };
        VkProfile back = VkProfile.Deserialize(VkProfile.Serialize(profile));
        // The round trip keeps every set field, and the unset IsMemberOurGameGroup comes back
        // false.
        Assert.Equal((5L, "Anna", "Orlova", "a.jpg", 9, true, false, true, 3),
            (back.VkId, back.FirstName, back.LastName, back.AvatarLink, back.MaxLevel, back.IsBuyNoAds, back.IsMemberOurGameGroup, back.IsMemberVkGameGroup, back.CurrentLevel));

        // A flag of 1 reads as true and 2 as false. Absent fields stay null or 0.
        VkProfile read = VkProfile.Deserialize("{\"is_buy_no_ads\": 2, \"is_member_our_group\": 1}");
        Assert.False(read.IsBuyNoAds);
        Assert.True(read.IsMemberOurGameGroup);
        Assert.Null(read.FirstName);
        Assert.Equal(0, read.MaxLevel);
    }
}
