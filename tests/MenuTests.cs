// The main menu's jobs 1-5 (MainMenu scene of the example host) and the rules they rest on.
using System;
using OBTAVEL;
using OBTAVEL.IAP;
using OBTAVEL.Localization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Job1_MenuLoopsMusicAndDropsLogo()
    {
        // Job 1: looping menu music, the logo drops to y 2.8.
        using (GameRun run = new GameRun("MainMenu"))
        {
            run.Do("wait 3");
            Assert.Contains("sound Loop4song MUSIC", run.Output);
            // The clip lasts 1 s: still playing after 3 s, as it loops.
            Assert.True(AudioController.IsSoundPlaying("Loop4song", StreamGroup.MUSIC));
            Assert.Equal(2.8f, GameObject.Find("Logo").transform.position.y, 3);
        }
    }

    [Theory]
    [InlineData("HomeButton_new", "MainMenu")]
    [InlineData("RestartButton_new", "Playground")]
    [InlineData("CaruselButton_new", "Carousels")]
    [InlineData("GoToCarouselButton", "Carousels")]
    public void Job2_SceneButtonLoadsItsScene(string button, string scene)
    {
        // Job 2: ButtonController_new home/restart/carusel and MenuController.GoToCarousel.
        using (GameRun run = new GameRun("MainMenu"))
        {
            Assert.Contains("scene " + scene, After(run, "tap " + button, "wait 0.1"));
        }
    }

    [Fact]
    public void Job2_DeletePrefsWipesSavedPreferences()
    {
        // Job 2: DeletePrefs.
        using (GameRun run = new GameRun("MainMenu", () =>
        {
            PlayerPrefs.SetInt("countOfOpenGame", 3);
            PlayerPrefs.SetInt("firstFreeMode", 1);
        }))
        {
            run.Do("tap DeletePrefsButton");
            Assert.False(PlayerPrefs.HasKey("countOfOpenGame"));
            Assert.False(PlayerPrefs.HasKey("firstFreeMode"));
        }
    }

    [Theory]
    [InlineData("Store", "url market://details?id=com.example.babyshop", "analytics OpenURL: com.example.babyshop | MoreGames |")]
    [InlineData("FirePatrol", "url market://details?id=com.example.firepatrol", "analytics OpenURL: com.example.firepatrol | MoreGames |")]
    [InlineData("HippoCar", "url market://details?id=com.example.incar", "analytics OpenURL: com.example.incar | MoreGames |")]
    [InlineData("HippoMiniGames", "url market://details?id=com.example.minigames", "analytics OpenURL: com.example.minigames | MoreGames |")]
    [InlineData("HippoCafe", "url market://details?id=com.example.kidscafe", "analytics OpenURL: com.example.kidscafe | MoreGames |")]
    [InlineData("HippoCarnival", "url market://details?id=com.example.kidscarnival", "analytics OpenURL: com.example.kidscarnival | MoreGames |")]
    [InlineData("ThreePigs", "url market://details?id=com.example.threepigs", "analytics OpenURL: com.example.threepigs | MoreGames |")]
    [InlineData("Rate", "url market://details?id=com.example.supermarket", null)]
    [InlineData("MoreGames", "url market://search?q=pub:Example+Studio", null)]
    [InlineData("WWW", "url http://www.studio.example/", null)]
    [InlineData("Play", "scene Playground", null)]
    [InlineData("Replay", "scene Playground", null)]
    [InlineData("Menu", "scene MainMenu", null)]
    [InlineData("Restart", "scene Playground", null)]
    public void Job3_SpriteButtonClicksThenDoesItsAction(string type, string action, string analytics)
    {
        // Job 3: a tapped sprite button plays its click sound, then opens its link or switches the scene.
        using (GameRun run = new GameRun("MainMenu"))
        {
            string log = After(run, "tap " + type + "Button", "wait 0.1");
            int click = log.IndexOf("sound click FX", StringComparison.Ordinal);
            Assert.True(click >= 0 && log.IndexOf(action, StringComparison.Ordinal) > click, log);
            if (analytics != null)
            {
                Assert.Contains(analytics, log);
            }
        }
    }

    [Fact]
    public void Job3_ButtonActsOnlyWhenReleasedInside()
    {
        // Job 3: pressed sprite while the finger is on the button, released off it: no action.
        using (GameRun run = new GameRun("MainMenu"))
        {
            GameObject play = GameObject.Find("PlayButton");
            SpriteRenderer sprite = play.GetComponent<SpriteRenderer>();
            Host.TouchDown(ScreenAt(play.transform.position));
            Host.Step();
            Assert.Equal("PlayButton_down", sprite.sprite.name);
            Host.TouchMove(ScreenAt(play.transform.position + new Vector3(0, 2, 0)));
            Host.Step();
            Assert.Equal("PlayButton_up", sprite.sprite.name);
            Host.TouchUp();
            Host.Step();
            run.Do("wait 0.1");
            Assert.DoesNotContain("scene Playground", run.Output);
            Assert.DoesNotContain("sound click", run.Output);
        }
    }

    [Fact]
    public void Job3_SoundsAndMusicSwitchesMuteTheirGroups()
    {
        // Job 3: Sounds mutes FX and VOICE, Music mutes the music; radio sprites show the state, also in the next scene.
        using (GameRun run = new GameRun("MainMenu"))
        {
            GameObject sounds = GameObject.Find("SoundsButton");
            run.Do("tap SoundsButton");
            Assert.True(AudioController.IsMuted(StreamGroup.FX));
            Assert.True(AudioController.IsMuted(StreamGroup.VOICE));
            Assert.False(AudioController.IsMuted(StreamGroup.MUSIC));
            Assert.Equal("SoundsButton_off_up", sounds.GetComponent<SpriteRenderer>().sprite.name);
            Host.TouchDown(ScreenAt(sounds.transform.position));
            Host.Step();
            Assert.Equal("SoundsButton_off_down", sounds.GetComponent<SpriteRenderer>().sprite.name);
            Host.TouchUp();
            Host.Step();
            Assert.False(AudioController.IsMuted(StreamGroup.FX));
            Assert.Equal("SoundsButton_up", sounds.GetComponent<SpriteRenderer>().sprite.name);

            run.Do("tap MusicButton");
            Assert.True(AudioController.IsMuted(StreamGroup.MUSIC));
            Assert.False(AudioController.IsMuted(StreamGroup.FX));
            string log = After(run, "tap MenuButton", "wait 0.1");
            Assert.Contains("sound Loop4song MUSIC (muted)", log);
            Assert.Equal("MusicButton_off_up", GameObject.Find("MusicButton").GetComponent<SpriteRenderer>().sprite.name);
        }
    }

    [Fact]
    public void Job3_PurchaseButtonBillingAnswersUnpaid()
    {
        // Job 3: the purchase button asks the billing, which answers unpaid.
        using (GameRun run = new GameRun("MainMenu"))
        {
            int failures = 0;
            Action failed = () => failures++;
            BillingManagerBase.OnPurchaseFailure += failed;
            try
            {
                run.Do("tap PurchaseButton");
            }
            finally
            {
                BillingManagerBase.OnPurchaseFailure -= failed;
            }
            Assert.Contains("purchase SKU_GEORGE_HELPER failed (unpaid)", run.Output);
            Assert.Equal(1, failures);
            Assert.False(BillingManager.IsProductPurchased(Products.SKU_GEORGE_HELPER));
        }
    }

    [Fact]
    public void Job4_PlayCaptionShowsLocalizedString()
    {
        // Job 4: the play caption shows "play_btn" and is refreshed on a language load.
        using (GameRun run = new GameRun("MainMenu"))
        {
            Text caption = GameObject.Find("PlayCaption").GetComponent<Text>();
            Assert.Equal("Play", caption.text);
            caption.text = "";
            LocalizationManager.LoadLanguage(Languages.Language.Default);
            Assert.Equal("Play", caption.text);
        }
    }

    [Fact]
    public void Job5_RateUsFourStarsThenOkOpensMarket()
    {
        // Job 5: the window slides in, stars light up to the tapped one, OK opens the market page and closes.
        using (GameRun run = new GameRun("MainMenu"))
        {
            run.Do("tap ShowRateMeButton", "wait 2");
            GameObject window = GameObject.Find("RateUs(Clone)");
            Assert.Equal(0f, window.transform.position.y);
            run.Do("tap 3");
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(i <= 3 ? 1f : 0.5f, GameObject.Find(i.ToString()).GetComponent<SpriteRenderer>().color.a);
            }
            Assert.Contains("url market://details?id=com.example.supermarket", After(run, "tap RateUsOk"));
            Assert.False(window.activeSelf);
            Assert.Equal(666, PlayerPrefs.GetInt("RateButton"));
            Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
        }
    }

    [Fact]
    public void Job5_OkAfterFewerThanFourStarsDoesNotOpenMarket()
    {
        // Job 5: star threshold; three stars reset the show counter and OK only puts the window back.
        using (GameRun run = new GameRun("MainMenu"))
        {
            run.Do("tap ShowRateMeButton", "wait 2", "tap 2");
            Assert.Equal(0, PlayerPrefs.GetInt("RateUs"));
            string log = After(run, "tap RateUsOk");
            Assert.DoesNotContain("url", log);
            GameObject window = GameObject.Find("RateUs(Clone)");
            Assert.True(window.activeSelf);
            Assert.Equal(12f, window.transform.position.y);
            Assert.False(PlayerPrefs.HasKey("RateButton"));
        }
    }

    [Fact]
    public void Job5_ExitClosesAndEveryShowingCounts()
    {
        // Job 5: exit closes without rating; each showing raises the show counter.
        using (GameRun run = new GameRun("MainMenu"))
        {
            run.Do("tap ShowRateMeButton", "wait 2");
            GameObject window = GameObject.Find("RateUs(Clone)");
            Assert.DoesNotContain("url", After(run, "tap RateUsExit"));
            Assert.False(window.activeSelf);
            Assert.False(PlayerPrefs.HasKey("RateButton"));
            run.Do("tap ShowRateMeButton", "wait 2");
            Assert.True(window.activeSelf);
            Assert.Equal(2, PlayerPrefs.GetInt("RateUs"));

            // A closed window that is due shows again when its own rule asks.
            run.Do("tap RateUsExit");
            RateMePlugin.RateMeModule.ShowDialogue(false, false, true);
            run.Do("wait 2");
            Assert.True(window.activeSelf);
            Assert.Equal(0f, window.transform.position.y);
        }
    }

    // The output that the commands add.
    private static string After(GameRun run, params string[] commands)
    {
        int mark = run.Output.Length;
        run.Do(commands);
        return run.Output.Substring(mark);
    }

    private static Vector2 ScreenAt(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }
}
