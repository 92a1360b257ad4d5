// Job 26, the small parts, each through the scene where the example host places it (or, for parts in no scene,
// on a GameObject built the way a scene would set it up). ConfirmButtons (the helper purchase's back button) is
// tested on its one path in PlaygroundTests.Rule07_FreeModeOver_GoodGeorgeOfferedForPurchase.
using System;
using System.IO;
using OBTAVEL;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class PartsTests
{
    [Fact]
    public void Job26_InputManagerFrontHandlerWinsAndFocusedGetsTheUp()
    {
        // Job 26: InputManager routing.
        using (GameRun run = new GameRun("MainMenu"))
        {
            // The music button laid over the play button, in front of it: only it takes the tap.
            GameObject play = GameObject.Find("PlayButton");
            GameObject music = GameObject.Find("MusicButton");
            music.transform.position = play.transform.position;
            music.GetComponent<SpriteRenderer>().sortingOrder = 6;
            run.Do("tap PlayButton", "wait 0.1");
            Assert.True(AudioController.IsMuted(StreamGroup.MUSIC));
            Assert.DoesNotContain("scene Playground", run.Output);

            // Pressed on the sounds button and released over the rate button: the up goes to the focused
            // sounds button (released, no action), the rate button under the finger does nothing.
            GameObject sounds = GameObject.Find("SoundsButton");
            Host.TouchDown(ScreenAt(sounds.transform.position));
            Host.Step();
            Assert.True(InputManager.Instance.HasFocusedObjects());
            Host.TouchMove(ScreenAt(GameObject.Find("RateButton").transform.position));
            Host.Step();
            Host.TouchUp();
            Host.Step();
            Assert.False(InputManager.Instance.HasFocusedObjects());
            Assert.Equal("SoundsButton_up", sounds.GetComponent<SpriteRenderer>().sprite.name);
            Assert.False(AudioController.IsMuted(StreamGroup.FX));
            Assert.DoesNotContain("url", run.Output);
        }
    }

    [Fact]
    public void Job26_TimersFireOnceLoopPauseAndClear()
    {
        // Job 26: TimerController timers, run by the park's TimerController.
        using (GameRun run = new GameRun("Carousels"))
        {
            int once = 0, loop = 0, paused = 0;
            TimerController.AddTimer(1f, () => once++, false);
            TimerController.AddTimer(1f, () => loop++);
            TimerController.Timer held = TimerController.AddTimer(1f, () => paused++);
            held.onPause = true;
            run.Do("wait 3.5");
            Assert.Equal(1, once);
            Assert.Equal(3, loop);
            Assert.Equal(0, paused);
            held.onPause = false;
            run.Do("wait 1.2");
            Assert.Equal(1, paused);
            TimerController.ClearTimer();
            run.Do("wait 2");
            Assert.Equal(4, loop);
            Assert.Equal(1, paused);
        }
    }

    [Fact]
    public void Job26_SortingLayerChangersSetTheirLayers()
    {
        // Job 26: SortingLayerChanger (train cars) and SortingLayerChangerSpine (train riders).
        using (GameRun run = new GameRun("Carousels"))
        {
            run.Do("wait 0.1");
            Assert.Equal("Middle", GameObject.Find("LocomotiveBody").GetComponent<SpriteRenderer>().sortingLayerName);
            Assert.Equal("Middle", GameObject.Find("Wagon1Door").GetComponent<SpriteRenderer>().sortingLayerName);
            run.Do("wait 9", "tap TrainButton", "wait 4");
            Assert.Equal("UpperMiddle", GameObject.Find("TrainDad").GetComponent<MeshRenderer>().sortingLayerName);
        }
    }

    [Fact]
    public void Job26_SortingLayerChangerParticleSetsSmokeLayer()
    {
        // Job 26: SortingLayerChangerParticle (the locomotive's smoke).
        using (GameRun run = new GameRun("Carousels"))
        {
            run.Do("wait 0.1");
            ParticleSystemRenderer smoke = GameObject.Find("LocomotiveSmoke").GetComponent<ParticleSystemRenderer>();
            Assert.NotNull(smoke);
            Assert.Equal("Middle", smoke.sortingLayerName);
        }
    }

    [Fact]
    public void Job26_ParallaxRecyclesTilesGapFree()
    {
        // Job 26: Parallax, the shop's wall and floor rows while the shop scrolls.
        using (GameRun run = new GameRun("Playground", SecondGame))
        {
            FullSpeed(run);
            Transform wall1 = GameObject.Find("Wall1").transform;
            float start = wall1.position.x;
            run.Do("wait 3");
            Assert.True(wall1.position.x < start - 20, "the wall scrolls left at the game speed");
            run.Do("wait 2");
            // Wall1 left the screen and was put one tile width (30) after Wall3.
            Assert.Equal(GameObject.Find("Wall3").transform.position.x + 30, wall1.position.x, 2);
            Assert.Equal(GameObject.Find("Wall2").transform.position.x + 60, wall1.position.x, 2);
            Assert.Equal(GameObject.Find("Floor3").transform.position.x + 30, GameObject.Find("Floor1").transform.position.x, 2);
        }
    }

    [Fact]
    public void Job26_CloudsDriftRightAndWrapAtTheEdge()
    {
        // Job 26: CloudsController.
        using (GameRun run = new GameRun("Playground", SecondGame))
        {
            Transform cloud1 = GameObject.Find("Cloud1").transform;
            Transform cloud3 = GameObject.Find("Cloud3").transform;
            float x = cloud1.position.x;
            run.Do("wait 1");
            Assert.Equal(x + 1, cloud1.position.x, 1);
            cloud3.position = new Vector3(59, 5.8f, 0);
            Host.Step();
            Assert.Equal(-59f + Host.FrameTime, cloud3.position.x, 3);
            Assert.Equal(5.8f, cloud3.position.y);
        }
    }

    [Fact]
    public void Job26_CheckoutTableInViewHidesBanner()
    {
        // Job 26: CheckoutTableVisibility, the banner is hidden when the checkout scrolls into view during play.
        using (GameRun run = new GameRun("Playground", SecondGame))
        {
            FullSpeed(run);
            run.Do("wait 2");
            Assert.DoesNotContain("banner hide", run.Output);
            Assert.True(GameObject.Find("CheckoutTable").transform.position.x > 20, "the checkout is still out of view");
            run.Do("wait 14");
            Assert.Contains("banner hide True", run.Output);
            Assert.False(ManagerGoogle.SmallBannerShown);
        }
    }

    [Fact]
    public void Job26_BlockerIgnoresClicksForHalfASecond()
    {
        // Job 26: CustomeCanvasBlocker behind the park's buy dialogue (opened by the buy star).
        using (GameRun run = new GameRun("Carousels"))
        {
            run.Do("wait 9", "tap TrainButton", "wait 4", "tap BuyStar", "wait 0.2");
            GameObject dialogue = GameObject.Find("BuyDialogue");
            run.Do("tap DialogueBlocker");
            Assert.Equal(0f, Time.timeScale);
            run.Do("wait 0.5", "tap DialogueBlocker");
            Assert.Equal(1f, Time.timeScale);
            run.Do("wait 0.5");
            Assert.False(dialogue.activeSelf);
        }
    }

    [Fact]
    public void Job26_CharacterAnimationEventsRunTheirMethods()
    {
        // Job 26: CharactersAnimatorController as an animation-event receiver (dad laughs, the cashier beeps).
        using (GameRun run = new GameRun("Playground", SecondGame))
        {
            Animator dad = Character("AnimatedDad", Characters.Dad);
            Host.AddAnimationEvent(dad, "Idle", 0.5f, "randomObligatoryAction");
            Host.AddAnimationEvent(dad, "isLaughing", 0.3f, "laughter");
            dad.Play("Idle");
            run.Do("wait 1");
            Assert.True(dad.GetBool("isLaughing"));
            Assert.Contains("sound DadLaughing FX", run.Output);

            Animator cashier = Character("AnimatedCashier", Characters.Cashier);
            Host.AddAnimationEvent(cashier, "Check", 0.25f, "beep");
            int price = PlaygroundController.Instance.price;
            cashier.Play("Check");
            run.Do("wait 0.5");
            int added = PlaygroundController.Instance.price - price;
            Assert.InRange(added, 3, 9);
            Assert.Equal(PlaygroundController.Instance.price.ToString(), PlaygroundController.Instance.ScreenPriceMesh.text);
            Assert.Contains("sound CheckoutBeep FX", run.Output);
        }
    }

    [Fact]
    public void Job26_AnimationEventHandlerInvokesItsEvent()
    {
        // Job 26: AnimationEventHandler, an animation's StartEvent runs the event (here the character's jump).
        using (GameRun run = new GameRun("MainMenu"))
        {
            Animator animator = Character("Jumper", Characters.George);
            AnimationEventHandler handler = animator.gameObject.AddComponent<AnimationEventHandler>();
            handler._event = new UnityEvent();
            handler._event.AddListener(animator.GetComponent<CharactersAnimatorController>().jump);
            Host.AddAnimationEvent(animator, "Start", 0.2f, "StartEvent");
            animator.Play("Start");
            run.Do("wait 0.5");
            Assert.Contains("trigger Jump Jumper", run.Output);
        }
    }

    [Fact]
    public void Job26_HogwartsSpaceMakesDadLaugh()
    {
        // Job 26: Hogwarts on the shop's dad.
        using (GameRun run = new GameRun("Playground", SecondGame))
        {
            run.Do("wait 0.1", "key Space");
            Assert.Contains("trigger Laugh Dad", run.Output);
        }
    }

    [Fact]
    public void Job26_DontDestroyOnLoadKeepsItsObject()
    {
        // Job 26: C_DontDestroyOnLoad, kept across a scene load while a plain object goes.
        using (GameRun run = new GameRun("MainMenu"))
        {
            GameObject kept = new GameObject("Kept");
            kept.AddComponent<C_DontDestroyOnLoad>();
            GameObject plain = new GameObject("Plain");
            run.Do("tap CaruselButton_new", "wait 0.1");
            Assert.Contains("scene Carousels", run.Output);
            Assert.True(kept != null);
            Assert.True(plain == null);
        }
    }

    [Theory]
    [InlineData(true, false, true)]
    [InlineData(true, true, false)]
    [InlineData(false, true, true)]
    public void Job26_PurchaseModuleOffersBuyUnlessAdsAndFirstKey(bool ads, bool firstKey, bool offer)
    {
        // Job 26: PurchaseModule.OfferBuy.
        using (GameRun run = new GameRun("MainMenu", () =>
        {
            if (firstKey)
            {
                PlayerPrefs.SetInt("firstKey", 1);
            }
        }))
        {
            PurchaseModule module = new GameObject("PurchaseModule").AddComponent<PurchaseModule>();
            ManagerGoogle.AdmobEnabled = ads;
            try
            {
                Assert.Equal(offer, module.OfferBuy());
            }
            finally
            {
                ManagerGoogle.AdmobEnabled = true;
            }
        }
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(4, 4)]
    public void Job26_ProjectInformationKeepsOpenGameCount(int stored, int count)
    {
        // Job 26: ProjectInformation, the first start stores 1, later starts read it; leaving the shop saves it.
        using (GameRun run = new GameRun("Playground", () =>
        {
            if (stored > 0)
            {
                PlayerPrefs.SetInt("countOfOpenGame", stored);
            }
        }))
        {
            Assert.Equal(count, ProjectInformation.Instance.GetCountOfOpenGame());
            Assert.Equal(count, PlayerPrefs.GetInt("countOfOpenGame"));
            run.Do("wait 0.1", "tap HomeButton", "wait 0.1");
            Assert.Contains("scene MainMenu", run.Output);
            Assert.Contains("countOfOpenGame\t" + count, File.ReadAllText(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")));
        }
    }

    // The second game: no tutorial, bad George without the choice panel, play starts after the task list.
    private static void SecondGame()
    {
        PlayerPrefs.SetInt("countOfOpenGame", 2);
    }

    // Once play has started, speed up to the top (9) with the speed button.
    private static void FullSpeed(GameRun run)
    {
        run.Do("wait 5");
        for (int i = 0; i < 8; i++)
        {
            run.Do("tap SpeedUpButton");
        }
        Assert.Equal(9, PlaygroundController.Instance.gameSpeed);
    }

    // A character's animator with its CharactersAnimatorController, as a scene holds one.
    private static Animator Character(string name, Characters type)
    {
        GameObject go = new GameObject(name);
        Animator animator = go.AddComponent<Animator>();
        go.AddComponent<CharactersAnimatorController>().characterType = type;
        return animator;
    }

    private static Vector2 ScreenAt(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }
}
