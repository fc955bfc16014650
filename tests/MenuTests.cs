/*
 * Walks the menus screen by screen: each test taps named controls and checks `Current()`, the
 * static caches `LevelManager` fills when a brief or level is chosen, and the screen text.
 * Progress keys such as `levelMax`, `doneTutorial_2` and `shownRateScreen` are written with `Save`
 * before a tap, so what the screen offers follows the saved file. `Host.Start()` restarts the game
 * on the same save file, which shows what survives a restart. One test formats numbers under set
 * cultures instead of tapping.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void IntroPlayBriefsTheTutorialFirstThenLoadsFreePlay()
    {
        Do("tap play");
        // With no finished tutorial saved, play opens the brief for level 0, the tutorial.
        Assert.Equal("moo_brief", Current());
        Assert.Equal(0, LevelManager.briefCache);
        Do("tap tutorial");
        Do("wait 3s");
        Do("tap back");
        Assert.Equal("moo_intro", Current());

        Save("doneTutorial_2", 1);
        // Once `doneTutorial_2` is saved, space acts as play and skips the brief, loading level
        // 40, the id the sandbox brief uses below.
        Do("key space");
        Assert.Equal("moo_loading", Current());
        Assert.Equal(40, LevelManager.levelCache);
    }

    [Fact]
    public void IntroOpensOptionsShopAndTheJeepLock()
    {
        Do("tap options");
        Assert.Equal("moo_tiltselect", Current());
        // Restarts at the intro so that the shop tap is not made from the options screen.
        Host.Start();
        Do("tap shop");
        Assert.Equal("moo_shop", Current());
        Do("tap back");
        Assert.Equal("moo_intro", Current());
        Assert.Contains("Beat level 10 to unlock the jeep!", Do("tap jeep"));
        Do("tap ok");
        Assert.Equal("moo_intro", Current());
    }

    [Fact]
    public void LevelButtonsFollowTheSavedProgress()
    {
        Save("levelMax", 2);
        Do("tap options");
        string screen = Do("key enter");
        // The "\n" proves level3 has no lock mark: with `levelMax` 2 the unlocked ids reach 2,
        // which is button 3.
        Assert.Contains("level3: 3\n", screen);
        Assert.Contains("level4: 4 未解锁", screen);

        string locked = Do("tap level4");
        Assert.Contains("Play the previous level first!", locked);
        // The locked tap also plays a crash clip, which the screen report lists.
        Assert.Contains("> Sound clip_crash_2", locked);
        Do("tap ok");
        Do("tap level3");
        Assert.Equal("moo_brief", Current());
        // Button 3 is id 2, since briefs use 0-based ids.
        Assert.Equal(2, LevelManager.briefCache);
    }

    [Fact]
    public void InGamePanelLevelButtonFlashesWhenLockedAndOpensTheHangar()
    {
        FreePlay();
        Assert.Contains("ingamepanel: level1 1, level2 2 未解锁", Do("open ingamepanel"));
        string locked = Do("tap level2");
        // A locked level only flashes the instructor's note; the panel closes and play goes on.
        Assert.Contains("instructor: 未解锁!", locked);
        Assert.DoesNotContain("ingamepanel:", locked);
        Assert.True(LevelManager.playing);
        Do("open ingamepanel");
        Do("tap level1");
        Assert.Equal("moo_vselect", Current());
        // An unlocked level opens the hangar and hides the in-game panel.
        Assert.False(MooHud.self.ingamePanel.activeSelf);
    }

    [Fact]
    public void DebugUnlocksEveryLevelAndBackReturns()
    {
        Do("tap options");
        Do("key enter");
        Assert.DoesNotContain("未解锁", Do("tap debug"));
        Do("tap back");
        Assert.Equal("moo_intro", Current());
    }

    [Fact]
    public void WorldArrowsSlideTheListOutAndBackIn()
    {
        Do("tap options");
        Do("key enter");
        Transform list = MooManager.self.getMenu("moo_levelselectsimple").transform.Find("midThing");
        Host.Tap("goright");
        Host.Frames(5);
        Assert.Equal(1, LevelManager.currentWorld);
        // Five frames into the slide, the list is off to the left and the level buttons are
        // frozen.
        Assert.True(Moo_LevelSelectSimple.disableButtonUpdate);
        Assert.True(list.localPosition.x < -100f);
        Do("wait 1s");
        Assert.Equal(0f, list.localPosition.x);
        Assert.False(Moo_LevelSelectSimple.disableButtonUpdate);
        // In world 1 the first button shows 21, that is 20 × 1 + 1.
        Assert.Contains("level1: 21", Do("screen"));
        Do("tap goleft");
        Do("wait 1s");
        Assert.Equal(0, LevelManager.currentWorld);
        Assert.Equal(0f, list.localPosition.x);
    }

    [Fact]
    public void FreePlayAndJeepOpenTheirBriefOnlyOnceUnlocked()
    {
        Do("tap options");
        Do("key enter");
        // On a fresh save free play is locked.
        Assert.Contains("Beat level 5 to unlock free play!", Do("tap freeplay"));
        Do("tap ok");
        Assert.Equal("moo_levelselectsimple", Current());
        // `levelMax` 10 unlocks the sandbox, which briefs level 40.
        Save("levelMax", 10);
        Do("tap sandbox");
        Assert.Equal("moo_brief", Current());
        Assert.Equal(40, LevelManager.briefCache);
    }

    [Fact]
    public void WorldSelectOpensTheChosenWorldOrSaysItIsLocked()
    {
        Assert.Contains("完成关卡5才能解锁级别2!", Do("open moo_worldselect"));
        // World one's button is "hi" and world two's is "two", which opens world index 1.
        Assert.Contains("现在还没有解锁!", Do("tap hi"));
        Do("tap ok");
        Assert.Equal("moo_worldselect", Current());
        Do("tap two");
        Assert.Equal(1, LevelManager.currentWorld);
        Assert.Equal("moo_levelselectsimple", Current());
    }

    [Fact]
    public void AlternativeIntroPlayAsksForTheControlsFirstThenOpensTheLevelSelect()
    {
        Do("open moo_nguitest");
        Do("tap play");
        // Without `asked_for_controls_new` saved, play first sends the player to the control
        // choice.
        Assert.Equal("moo_tiltselect", Current());
        Save("asked_for_controls_new", 1);
        Do("open moo_nguitest");
        Do("key enter");
        // With the flag saved, Enter on this intro goes straight to the level select.
        Assert.Equal("moo_levelselectsimple", Current());
        Do("open moo_nguitest");
        Do("tap options");
        Assert.Equal("moo_tiltselect", Current());
    }

    [Fact]
    public void HangarChoosesAircraftAndLoadsThePanelsLevel()
    {
        Save("levelMax", 2);
        FreePlay();
        Do("open ingamepanel");
        Do("tap level3");
        Do("tap prev");
        // Prev from the first aircraft wraps to id 5, which is locked and shows the level needed.
        Assert.Equal(5, AirportManager.selectedAirplaneId);
        Assert.Contains("想要解锁需要完成关卡 19", Do("screen"));
        // Enter on a locked aircraft keeps the hangar open.
        Do("key enter");
        Assert.Equal("moo_vselect", Current());
        Do("tap next");
        // Next from id 5 wraps back to 0.
        Assert.Equal(0, AirportManager.selectedAirplaneId);
        Do("tap play");
        Assert.Equal("moo_loading", Current());
        Do("wait 3s");
        Assert.Contains("hud: 任务物体 1 / 1", Do("screen"));
        // The panel's button 3 loads level id 2.
        Assert.Equal(2, LevelManager.currentLevelID);
        Do("open ingamepanel");
        Do("tap level3");
        Do("tap back");
        Assert.Equal("moo_levelselectsimple", Current());
    }

    [Fact]
    public void ControlChoiceIsSavedAndInForceAtTheNextStart()
    {
        Do("tap options");
        Do("tap tilt");
        Assert.True(ControlHandler.tilt_enabled);
        // The restart reuses the save path set in the constructor, so the choice must be read back
        // from the file.
        Host.Start();
        Assert.True(ControlHandler.tilt_enabled);
        Do("tap options");
        Do("tap touch");
        Host.Start();
        Assert.False(ControlHandler.tilt_enabled);
    }

    [Fact]
    public void LanguageListOffersTheKnownLanguages()
    {
        Assert.Contains("language: English | Chinese = Chinese", Do("tap options"));
        Do("pick English");
        Assert.Equal("English", Localization.language);
    }

    [Fact]
    public void EscapeOpensThePausingBackScreen()
    {
        Do("key esc");
        Assert.Equal("moo_backscreen", Current());
        // The back screen pauses the game by setting `timeScale` to about 0, and no restores it to
        // 1.
        Assert.True(Time.timeScale < 0.001f);
        Do("tap no");
        Assert.Equal("moo_intro", Current());
        Assert.Equal(1f, Time.timeScale);
        LoadTutorial();
        Do("key esc");
        Assert.Equal("moo_backscreen", Current());
        Do("tap no");
        // In a level, no returns to no menu at all, and the level keeps playing.
        Assert.Equal("", Current());
        Assert.True(LevelManager.playing);
        Do("key esc");
        Assert.Contains("> Quit", Do("tap yes"));
        // Yes quits; the stub's `Application.Quit` only reports it.
        Assert.True(Host.quit);
    }

    [Fact]
    public void RateScreenShowsOnceAfterAPassedLevel()
    {
        Save("doneTutorial_2", 1);
        Do("open moo_levelpassed");
        Do("tap nextlevel");
        // The first passed level with the tutorial done puts the rate screen before the next
        // level.
        Assert.Equal("moo_ratescreen", Current());
        Do("tap no");
        Assert.Equal("moo_loading", Current());
        Do("open moo_levelpassed");
        Do("tap nextlevel");
        // The rate screen is not shown a second time.
        Assert.Equal("moo_loading", Current());

        // Clearing `shownRateScreen` brings the screen back, this time to answer yes.
        Save("shownRateScreen", 0);
        Do("open moo_levelpassed");
        Do("tap nextlevel");
        Assert.Contains("> OpenURL " + StaticBits.rateURL, Do("tap yes"));
        Assert.Equal("moo_levelselectsimple", Current());
    }

    [Fact]
    public void MessageBoxesAnswerThroughTheirCallbacks()
    {
        Assert.Contains("> OpenURL " + StaticBits.moreGamesURL, Do("tap moregames"));
        string answer = "";
        // The first callback is no and the second is yes; a yes/no box shows no ok button.
        MooManager.self.messageBoxYesNo("t", "b", () => answer = "no", () => answer = "yes");
        Assert.DoesNotContain(" ok", Do("screen"));
        Do("tap yes");
        Assert.Equal("yes", answer);
    }

    [Fact]
    public void NotifyTweensInWhenItsScreenPopsUp()
    {
        Transform banner = MooManager.self.getMenu("moo_levelpassed").transform.Find("banner");
        Do("open moo_levelpassed");
        // Just opened, the banner is still sliding in from the left.
        Assert.InRange(banner.localPosition.x, -10f, -0.01f);
        // Popped up again mid-slide, it still slides in to its own place.
        MooManager.show("moo_intro");
        Host.Frames(1);
        Do("open moo_levelpassed");
        Do("wait 1s");
        Assert.Equal(0f, banner.localPosition.x);
    }

    [Fact]
    public void TextsFormatPricesDistancesAndLargeAmounts()
    {
        // Under de-DE the decimal mark is a comma; 26 → 10,4 and 25 → 10,0 both fit a factor of
        // 0.4.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        Assert.Equal("10,4", TT.formatDistance(26));
        Assert.Equal("10,0", TT.formatDistance(25));
        // The culture stays invariant for the rest of the test, so the remaining outputs use a dot
        // and comma thousands.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        Assert.Equal("-1,234", TT.price(-1234));
        Assert.Equal("-123", TT.price(-123));
        Assert.Equal("10.0", TT.formatDistance(25));
        Assert.Equal("1.2m", TT.formatLargeCurrency(1234567));
        // 1034 shows as "1k" with no decimal, while millions keep one decimal: 1234567 → "1.2m".
        Assert.Equal("1k", TT.formatLargeCurrency(1034));
        Assert.Equal("999", TT.formatLargeCurrency(999));
    }
}
