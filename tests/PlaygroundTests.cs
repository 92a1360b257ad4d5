/*
 * Drives the Playground scene's supermarket round through GameRun command scripts ("wait", "tap",
 * "drag", "key") and reads the outcome from PlaygroundController.Instance,
 * TrolleyController.Instance, PayingController.Instance, BufferManager and PlayerPrefs. Every test
 * opens its run with Game or Shopping, which write PlayerPrefs through GameRun's setup step, so
 * the game count and the free-mode key decide which path the round takes. The helpers stack:
 * OnShelf finds a tappable good, Take taps such goods until the trolley holds enough, ToPaying
 * carries the round to the paying view, and Pay fills the plate. RunUntil polls the game in
 * quarter-second waits, and the using block disposes each run when its test ends.
 */
using System;
using System.Globalization;
using System.Linq;
using OBTAVEL;
using OBTAVEL_Tutorials;
using UnityEngine;
using Xunit;

// The supermarket round (jobs 6-16) and the rules it rests on, through the example's Playground scene.
public class PlaygroundTests
{
    /// <summary>
    /// A getter, not a stored field, so every access reads whatever Instance holds at that moment,
    /// also after a scene change inside one run.
    /// </summary>
    private static PlaygroundController Pc { get { return PlaygroundController.Instance; } }

    private static TrolleyController Trolley { get { return TrolleyController.Instance; } }

    // A Playground run as the count-th game (PlayerPrefs of earlier games), free mode over or not.
    private static GameRun Game(int count = 1, bool freeModeOver = false, Action setup = null)
    {
        // The lambda is GameRun's setup step. The tests rely on its keys being in place when the
        // scene reads them; for example, count 2 gives bad George in Rule07.
        return new GameRun("Playground", () =>
        {
            // Always written, so the default count of 1 makes a first game, the one with the
            // tutorial in Job16.
            PlayerPrefs.SetInt("countOfOpenGame", count);
            if (freeModeOver)
            {
                // Only the key's presence is checked anywhere here (HasKey in
                // Rule15_SecondGamesEndCompletesFreeMode). The value 1 itself is never asserted.
                PlayerPrefs.SetInt("firstFreeMode", 1);
            }
            // Runs after the two keys, so a caller can overwrite them or add buffered vars, as
            // Rule06 does with ItemRate and IsTicketWon.
            setup?.Invoke();
        });
    }

    // Into play: the third game picks good (or bad) George on the panel; a tap closes the task list.
    private static GameRun Shopping(int count = 3, string helper = "GeorgeGood")
    {
        GameRun run = Game(count);
        // From the third game on, the helper panel opens (Rule07) and must be answered. 0.6 s lets
        // it open, the tap picks the helper, and 2.3 s covers the panel closing.
        if (count >= 3)
        {
            run.Do("wait 0.6", "tap " + helper, "wait 2.3");
        }
        // 2.2 s lets the task list pop in (Job08), "tap 0 0" closes it, and 0.6 s later play runs.
        // The Assert is the precondition every Shopping test starts from.
        run.Do("wait 2.2", "tap 0 0", "wait 0.6");
        Assert.Equal(GameStates.Playing, Pc.gameState);
        return run;
    }

    private static void Tap(GameRun run, Transform t)
    {
        // Tap passes world positions, and InvariantCulture keeps the decimal separator a point, so
        // the two numbers parse the same way in any locale.
        run.Do(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", t.position.x, t.position.y));
    }

    private static void Speed(GameRun run, string button, int taps)
    {
        // Sends all the taps in one Do call. From the starting speed 2, seven SpeedUpButton taps
        // reach the cap of 9. Any extra taps are absorbed by the cap (Rule09).
        run.Do(Enumerable.Repeat("tap " + button, taps).ToArray());
    }

    private static void RunUntil(GameRun run, Func<bool> done, float seconds)
    {
        // done is checked before each wait, so a condition that already holds costs no time. The
        // loop makes at most seconds / 0.25 waits; 30 s gives up to 120 waits.
        for (float t = 0; t < seconds && !done(); t += 0.25f)
        {
            run.Do("wait 0.25");
        }
        // Fails the test on timeout, so later steps never run against a round in the wrong state.
        Assert.True(done());
    }

    private static int Count(string text, string part)
    {
        // Counts non-overlapping occurrences from the length lost to Replace. For "ab ab" and
        // "ab", the length goes from 5 to 1, so (5 - 1) / 2 = 2. part must not be empty, since its
        // length is the divisor.
        return (text.Length - text.Replace(part, "").Length) / part.Length;
    }

    private static bool IsTask(string name)
    {
        // Matches by name, because the task goods on mom's paper are separate objects from the
        // shelf goods (Job06 parents them to the paper's slots).
        return Pc.taskGoodsList.Any(g => g.name == name);
    }

    private static bool InTrolley(string name)
    {
        // Skips null entries, as every trolley query in this class does.
        return Trolley.goodsInTrolley.Any(g => g != null && g.name == name);
    }

    // A good resting on a shelf in view that takes taps.
    private static GoodController OnShelf(Func<GoodController, bool> match)
    {
        // The good must be active (far shelves' goods stay inactive until near, Job09), must have
        // its collider enabled (the tutorial uses this to pick its one tappable good), and must
        // still sit in a slot tagged "placeholder" rather than in flight or in EXTRA. It must also
        // be within 12 units of x = 0. The first match in shelf order wins.
        return Pc.shelves.SelectMany(s => s.goodsOnShelve).FirstOrDefault(g => g != null && g.gameObject.activeInHierarchy
            && g.Bc2d.enabled && g.transform.parent.CompareTag("placeholder") && Mathf.Abs(g.transform.position.x) < 12f && match(g));
    }

    // Taps goods in view that match, one per name not yet in the trolley, until n matching goods are in it.
    private static void Take(GameRun run, int n, Func<GoodController, bool> match)
    {
        // Goods already in the trolley count toward n, so Take(run, 2, ...) after one matching
        // good adds only one more. The cap of 300 passes lets a round that never offers a match
        // fail on the final Assert instead of hanging.
        for (int i = 0; i < 300 && Trolley.goodsInTrolley.Count(g => g != null && match(g)) < n; i++)
        {
            // One per name, because a second good of a name already in the trolley goes to EXTRA
            // and back (Rule10) and would never be counted.
            GoodController good = OnShelf(g => match(g) && !InTrolley(g.name));
            if (good != null)
            {
                Tap(run, good.transform);
            }
            else
            {
                // Nothing suitable in view, so let the shop scroll on.
                run.Do("wait 0.2");
            }
        }
        Assert.Equal(n, Trolley.goodsInTrolley.Count(g => g != null && match(g)));
    }

    // To the checkout (the button, or the game's own GoToCheckOut, the button's action) at top speed, then on to
    // the paying view with the money tray up. Bad George's goods are then behind him, good George's ahead.
    private static void ToPaying(GameRun run, bool button)
    {
        if (button)
        {
            // The button only exists once the checkout button has appeared. The direct call also
            // works before that, as in Rule15_FourTaskGoodsInAFullTrolleyLoseTheTicket, where it
            // never appears.
            run.Do("tap GoToCheckOutButton");
        }
        else
        {
            Pc.GoToCheckOut();
        }
        // Seven taps from the starting speed 2 reach 9. If earlier taps already raised the speed,
        // the cap keeps it at 9.
        Speed(run, "SpeedUpButton", 7);
        RunUntil(run, () => Pc.gameState == GameStates.Paying, 30);
        // Leaves time for the money tray to come up before Pay taps coins.
        run.Do("wait 0.6");
    }

    // Taps money onto the plate, largest first, up to the amount.
    private static void Pay(GameRun run, int amount)
    {
        // ToList takes a snapshot, largest value first. Pc.payed is read again before each tap, so
        // the plate total is greedy and never passes amount. For example, with values 10, 5, 1, 1
        // and an amount of 7, the 10 is skipped, then 5, 1 and 1 go on.
        foreach (MoneyController money in PayingController.Instance.allMoney.OrderByDescending(m => m.value).ToList())
        {
            // Money already on the plate is skipped so it is not tapped off again.
            if (Pc.payed + money.value <= amount && !Pc.moneyOnThePlate.Contains(money))
            {
                run.Do("tap " + money.name);
            }
        }
        // A tray whose values cannot make the amount greedily fails here.
        Assert.Equal(amount, Pc.payed);
    }

    private static void Near(Vector3 expected, Vector3 actual, float within = 0.01f)
    {
        // Compares only x and y, with the squared distance against the squared tolerance; z is
        // ignored.
        float dx = expected.x - actual.x, dy = expected.y - actual.y;
        Assert.True(dx * dx + dy * dy < within * within, "expected " + expected.x + ", " + expected.y + " got " + actual.x + ", " + actual.y);
    }

    private static Transform Finger()
    {
        // Single throws unless exactly one Finger is active, so this also asserts that one hint is
        // showing.
        return UnityEngine.Object.FindObjectsOfType<Finger>().Single(f => f.gameObject.activeInHierarchy).transform;
    }

    private static string Mark(ResulttList list, int i)
    {
        // Each child of setPointsVal holds one mark sprite, and the tests read "Tick" for a task
        // good that was bought.
        return list.setPointsVal.GetChild(i).GetComponent<SpriteRenderer>().sprite.name;
    }

    // ---------------- one test per job ----------------

    [Fact]
    public void Job06_RoundStartLaysOutShelvesGoodsAndTask()
    {
        // Job 6
        using (GameRun run = Game())
        {
            // A tenth of a second lets the round lay out before anything is read.
            run.Do("wait 0.1");
            Assert.Equal(14, Pc.shelves.Count);
            // Every ShelveTypes value appears on exactly two of the 14 shelves.
            Assert.All(Enum.GetValues<ShelveTypes>(), t => Assert.Equal(2, Pc.shelves.Count(s => s.type == t)));
            for (int i = 0; i < 14; i++)
            {
                ShelveController shelf = Pc.shelves[i];
                // Shelves stand 8.35 apart from the screen's left edge; shelf 3 sits at left +
                // 25.05.
                Assert.Equal(GetScreen.left + i * 8.35f, shelf.transform.position.x, 2);
                Assert.Equal(9, shelf.goodsOnShelve.Count);
                Assert.All(shelf.goodsOnShelve, g =>
                {
                    Assert.Equal(g.spriteRenderer.sprite.name, g.name);
                    // A good's parent is its slot, and the slot's parent is the shelf's
                    // placeholder group.
                    Assert.Same(shelf.placeholderGroup.transform, g.transform.parent.parent);
                });
            }
            // One task good from every third shelf; the item rate (0.5 before free mode is over) re-stocks the
            // first 4 of that shelf's 9 slots with it. The goods wait on mom's paper.
            Assert.Equal(5, Pc.taskGoodsList.Select(g => g.name).Distinct().Count());
            // Task shelves are 1, 4, 7, 10 and 13. At rate 0.5, (int)(9 * 0.5) = 4 slots each
            // carry the task good.
            for (int k = 0; k < 5; k++)
            {
                Assert.All(Pc.shelves[1 + 3 * k].goodsOnShelve.Take(4), g => Assert.Equal(Pc.taskGoodsList[k].name, g.name));
                Assert.Same(Pc.taskPapreListPlaceholderGroup.GetChild(k), Pc.taskGoodsList[k].transform.parent);
            }
            Assert.Equal(0, Pc.price);
            Assert.Equal("0", Pc.ScreenPriceMesh.text);
            Assert.False(Pc.finalGui.activeSelf);
            Assert.False(Pc.speedUpButton.activeSelf);
            // The task panel starts at y 10 and is at 0 once play starts (Job08).
            Assert.Equal(10f, Pc.taskGUI.position.y);
            // A dash at x scale 0 means no task good is in the trolley; one in the trolley sets it
            // to 0.65 (Rule10).
            Assert.All(Pc.taskDashesList, d => Assert.Equal(0f, d.localScale.x));
        }
    }

    [Fact]
    public void Job07_HelperPanel_BadGeorgeClosesItAfterHisClick()
    {
        // Job 7
        using (GameRun run = Game(3))
        {
            run.Do("wait 0.6");
            // The panel counts as open at x scale 1 and closed at 0.
            Assert.Equal(1f, Pc.switchPanelGeorge.transform.localScale.x, 2);
            Assert.Contains("sound mp_add_1 VOICE", run.Output);
            run.Do("tap GeorgeBad", "wait 1.5");
            // 1.5 s after bad George's tap, his button is hidden but the panel stays open; it is
            // closed within the next second.
            Assert.False(Pc.switchPanelGeorge.personageButtons[0].gameObject.activeSelf);
            Assert.Equal(1f, Pc.switchPanelGeorge.transform.localScale.x, 2);
            run.Do("wait 1");
            Assert.Equal(0f, Pc.switchPanelGeorge.transform.localScale.x);
            Assert.True(Pc.george.IsBadBoy);
            Assert.Equal(GameStates.ShowingTask, Pc.gameState);
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Job08_TaskListPopsIn_ClickOr2sStartsPlay(bool click)
    {
        // Job 8
        using (GameRun run = Game())
        {
            run.Do("wait 2.2");
            // 2.2 s in, the task goods have popped to scale 1.8.
            Assert.All(Pc.taskGoodsList, g => Assert.Equal(1.8f, g.transform.localScale.x, 2));
            Assert.Contains("sound We have 5 things on the list VOICE", run.Output);
            if (click)
            {
                run.Do("tap 0 0");
            }
            run.Do("wait 0.7");
            // The speed button is up 0.7 s after a click, and not yet without one. Unclicked, play
            // starts within another 1.9 s.
            Assert.Equal(click, Pc.speedUpButton.activeSelf);
            run.Do(click ? "wait 0.1" : "wait 1.9");
            Assert.Equal(5, Pc.george.georgeTaskList.Count);
            // Starting play grows the 14 shelves to 21; George's list in the third game comes from
            // shelves 14 and up (Job11).
            Assert.Equal(21, Pc.shelves.Count);
            Assert.Equal(Pc.gameBounds.position.x, Pc.checkoutTranasform.position.x, 2);
            // A negative x scale mirrors the hippo; 0.7 is its size.
            Assert.Equal(-0.7f, Pc.scaleHippo.localScale.x, 2);
            Assert.Equal(0f, Pc.taskGUI.position.y, 2);
            Assert.True(Pc.speedUpButton.activeSelf && Pc.speedDownButton.activeSelf);
            Assert.Contains("sound mp_add_7 VOICE", run.Output);
        }
    }

    [Fact]
    public void Job09_ShopScrollsAtGameSpeed_HippoNearsCheckoutAndBeeps()
    {
        // Job 9
        using (GameRun run = Shopping(2))
        {
            float x = Pc.shop.position.x;
            run.Do("wait 1");
            // The shop moves left by the game speed per second: 2 at the starting speed, 3 after
            // one tap.
            Assert.Equal(-2f, Pc.shop.position.x - x, 1);
            run.Do("tap SpeedUpButton");
            x = Pc.shop.position.x;
            run.Do("wait 1");
            Assert.Equal(-3f, Pc.shop.position.x - x, 1);
            // Shelf 13's first good starts inactive; the loop records that it turns on as the
            // hippo advances. It stops at hippo x 10.4 or after 80 quarter-second waits (20 s).
            GoodController far = Pc.shelves[13].goodsOnShelve[0];
            Assert.False(far.gameObject.activeSelf);
            Assert.True(Pc.scaleHippo.localPosition.x > 0);
            Speed(run, "SpeedUpButton", 6);
            bool shown = false;
            for (int i = 0; i < 80 && Pc.scaleHippo.localPosition.x < 10.4f; i++)
            {
                run.Do("wait 0.25");
                shown |= far.gameObject.activeSelf;
            }
            Assert.True(shown);
            // Slowly through the last stretch, where the checkout beeps every 2 s.
            Speed(run, "SpeedDownButton", 7);
            RunUntil(run, () => Pc.gameState != GameStates.Playing, 12);
            Assert.Contains("trigger Laugh", run.Output);
            Assert.True(Pc.scaleHippo.localPosition.x > 9);
            Assert.True(Pc.GameScaleAnimator.enabled);
            Assert.Contains("sound CheckoutCasa FX", run.Output);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Job10_TappedGoodOrHeapCopyFliesIntoTrolleySlot(bool heap)
    {
        // Job 10
        using (GameRun run = Shopping())
        {
            GoodController good = OnShelf(g => g.isHeap == heap);
            ShelveController shelf = good.parentShelve;
            string name = good.name;
            // Taps do not wait; the 1.3 s covers the flight into the slot.
            Tap(run, good.transform);
            run.Do("wait 1.3");
            GoodController taken = Assert.Single(Trolley.goodsInTrolley);
            Assert.Equal(name, taken.name);
            Assert.StartsWith("TrolleySlot", taken.transform.parent.name);
            Near(taken.transform.parent.position, taken.transform.position, 0.15f);
            Assert.Equal(Characters.Hippo, Trolley.Owners[taken]);
            // A plain good moves itself into the trolley. A heap stays on its shelf and sends a
            // copy.
            Assert.Equal(!heap, ReferenceEquals(good, taken));
            Assert.Equal(heap, shelf.goodsOnShelve.Contains(good));
            Assert.Contains("sound " + name + " VOICE", run.Output);
            Assert.Contains("sound GoodHitsTheTrolley FX", run.Output);
        }
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    public void Job11_BadGeorgeGrabsHisList_GoodGeorgesListFromExtraShelves(int count)
    {
        // Job 11: good George (free in the third game while free mode lasts) gets every good of his list.
        using (GameRun run = Shopping(count))
        {
            GoodController[] list = Pc.george.georgeTaskList.ToArray();
            Assert.Equal(5, list.Length);
            if (count == 2)
            {
                // In the second game, bad George's list comes from these shelves and holds no task
                // names.
                int[] shelves = { 2, 5, 6, 8, 9 };
                for (int i = 0; i < 5; i++)
                {
                    Assert.Contains(list[i], Pc.shelves[shelves[i]].goodsOnShelve);
                    Assert.False(IsTask(list[i].name));
                }
                // By 7 s George has jumped for his first good, and the trolley holds it under his
                // name.
                run.Do("wait 7");
                Assert.Contains("trigger Jump George", run.Output);
                Assert.Contains(Trolley.goodsInTrolley, g => g.name == list[0].name && Trolley.Owners[g] == Characters.George);
            }
            else
            {
                // Good George's list holds task names only, all from the shelves added when play
                // starts (index 14 and up).
                Assert.All(list, g => Assert.True(IsTask(g.name) && Pc.shelves.IndexOf(g.parentShelve) >= 14));
                string[] names = list.Select(g => g.name).Distinct().ToArray();
                Assert.Equal(5, names.Length);
                Speed(run, "SpeedUpButton", 7);
                RunUntil(run, () => Pc.gameState != GameStates.Playing, 30);
                // One jump per good of his list at top speed.
                Assert.Equal(5, Count(run.Output, "trigger Jump George"));
                Assert.All(names, n => Assert.Contains(Trolley.goodsInTrolley, g => g.name == n && Trolley.Owners[g] == Characters.George));
            }
        }
    }

    [Fact]
    public void Job12_TrolleyViewFreezes_ThrowsOut_ClosesOnOutsideTap()
    {
        // Job 12
        using (GameRun run = Shopping())
        {
            // One task good, then one more of any kind, since Take counts what is already in the
            // trolley.
            Take(run, 1, g => IsTask(g.name));
            Take(run, 2, g => true);
            // 1.2 s lets both flights land before the trolley is opened.
            run.Do("wait 1.2", "tap Trolley", "wait 0.5");
            Assert.True(Trolley.IsUiOpened);
            Assert.Equal(GameStates.PlayingOpenUi, Pc.gameState);
            for (int i = 0; i < 2; i++)
            {
                // With the view open, the goods line up on the view's placeholders in trolley
                // order.
                Vector3 slot = Trolley.trolleyUIPlaceholdersGroup.GetChild(i).position;
                Assert.Equal(slot.x, Trolley.goodsInTrolley[i].transform.position.x, 1);
            }
            float x = Pc.shop.position.x;
            run.Do("wait 0.5");
            // The shop stays still while the view is open.
            Assert.Equal(x, Pc.shop.position.x);

            GoodController task = Trolley.goodsInTrolley.Single(g => IsTask(g.name));
            Tap(run, task.transform);
            // Tapping a good in the open view throws it out at once, and the task count drops with
            // it. The view stays open.
            Assert.DoesNotContain(task, Trolley.goodsInTrolley);
            Assert.Equal(0, Pc.taskGoodsInTrolleyCount);
            Assert.Contains("sound Throw_1 FX", run.Output);
            Assert.True(Trolley.IsUiOpened);

            // This point lies outside the view, so the tap closes it.
            run.Do("tap 0 -6.5", "wait 0.5");
            Assert.False(Trolley.IsUiOpened);
            Assert.Equal(GameStates.Playing, Pc.gameState);
            GoodController left = Assert.Single(Trolley.goodsInTrolley);
            Assert.StartsWith("TrolleySlot", left.transform.parent.name);
            // The remaining good returns to its trolley slot, near local position zero.
            Assert.True(left.transform.localPosition.magnitude < 0.05f);
            x = Pc.shop.position.x;
            run.Do("wait 0.5");
            // Play resumes and the shop scrolls again.
            Assert.True(Pc.shop.position.x < x - 0.5f);

            // Two goods through another opening and closing: both stay among the moved goods.
            Take(run, 2, g => true);
            run.Do("wait 1.2", "tap Trolley", "wait 0.6", "tap 0 -6.5", "wait 0.5");
            // Take counts the good left in the trolley, so this adds one to make two.
            Assert.Equal(2, Trolley.goodsInTrolley.Count);
            Assert.All(Trolley.goodsInTrolley, g => Assert.Contains(g, Pc.animatedObjects));
        }
    }

    [Fact]
    public void Job13_CheckoutButton_BeltBeepsPriceIntoPaying()
    {
        // Job 13
        using (GameRun run = Shopping())
        {
            // Speed 2 + 3 = 5 before shopping.
            Speed(run, "SpeedUpButton", 3);
            Take(run, 5, g => IsTask(g.name));
            run.Do("wait 0.6");
            // All five task goods in the trolley bring the checkout button in, sliding to x -210.
            Assert.True(Pc.isCheckOutButtonAppeared);
            Assert.Equal(-210f, Pc.GoToCheckOutbutton.localPosition.x, 1);
            ToPaying(run, true);
            int beeps = Count(run.Output, "sound CheckoutBeep FX");
            Assert.Equal(5, beeps);
            // One beep per good, each adding 3 to 9 to the price; 5 beeps give 15 to 45.
            Assert.InRange(Pc.price, 3 * beeps, 9 * beeps);
            // The belt ends with the goods at the bags' x.
            Assert.All(Trolley.goodsInTrolley, g => Assert.Equal(PayingController.Instance.bagsTransform.position.x, g.transform.position.x, 1));
            Assert.False(Pc.ShoppingGame.activeSelf);
            Assert.True(Pc.PayingGame.activeSelf);
            Assert.Equal(Pc.price.ToString(), PayingController.Instance.payingGUIPriceMesh.text);
            Assert.Equal("<", PayingController.Instance.payingSignMesh.text);
            Assert.Contains("sound Please pay the money VOICE", run.Output);
        }
    }

    [Fact]
    public void Job14_MoneyOnThePlateUpToThePrice_ExactPlaysApplause()
    {
        // Job 14
        using (GameRun run = Shopping(2))
        {
            Take(run, 1, g => true);
            ToPaying(run, false);
            int price = Pc.price;
            // Dragged 0.2 onto the plate, the 1-coin counts as paid, and the sign stays "<" while
            // short of the price.
            run.Do("drag Coin1-1 0 0.2", "wait 0.1");
            Assert.Equal(1, Pc.payed);
            Assert.Equal("1", PayingController.Instance.payingGUIPayedMesh.text);
            Assert.Equal("<", PayingController.Instance.payingSignMesh.text);
            // Dragged off the plate, the coin is taken back off the total and returns to its
            // origin; allMoney[9] is this coin.
            run.Do("drag Coin1-1 0 -3", "wait 0.3");
            Assert.Equal(0, Pc.payed);
            Near(PayingController.Instance.allMoney[9].origin.position, PayingController.Instance.allMoney[9].transform.position);
            Pay(run, price);
            // An exact total turns the sign to "=" and the background green.
            Assert.Equal("=", PayingController.Instance.payingSignMesh.text);
            Assert.Equal(new Color(0, 1, 0), Pc.payingPayedAndPriceBG.color);
            Assert.Contains("sound applause", run.Output);
        }
    }

    [Fact]
    public void Job15_FiveTaskGoodsWinTheTicket_MomLoadsThePark()
    {
        // Job 15
        using (GameRun run = Shopping())
        {
            Speed(run, "SpeedUpButton", 3);
            Take(run, 5, g => IsTask(g.name));
            ToPaying(run, true);
            Pay(run, Pc.price);
            RunUntil(run, () => Pc.finalGui.activeSelf, 40);
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal("Tick", Mark(Pc.hippoList, i));
            }
            Assert.True(BufferManager.GetVar(Vars.IsTicketWon, false));
            Assert.Contains("sound mp_add_18 VOICE", run.Output);
            Assert.Contains("trigger GiveTicket Mom", run.Output);
            // The count is saved as 4 once this third game reaches the checkout.
            Assert.Equal(4, PlayerPrefs.GetInt("countOfOpenGame"));
            // Tapping mom with the ticket loads the park.
            run.Do("tap Mom", "wait 0.1");
            Assert.Contains("scene Carousels", run.Output);
        }
    }

    [Fact]
    public void Job16_FirstGameTutorial_FingerWaitsForEachTap()
    {
        // Job 16
        using (GameRun run = Game())
        {
            run.Do("wait 2.2", "tap 0 0", "wait 0.7");
            // After the task list closes in the first game, the tutorial holds play in Paused.
            Assert.True(Pc.isTutorial);
            Assert.Equal(GameStates.Paused, Pc.gameState);
            // Only one good on shelf 1 takes taps, and the finger sits on it.
            GoodController good = Pc.shelves[1].goodsOnShelve.Single(g => g.Bc2d.enabled);
            Near(good.transform.position, Finger().position);
            float x = Pc.shop.position.x;
            run.Do("wait 1");
            // The shop does not scroll while the tutorial waits.
            Assert.Equal(x, Pc.shop.position.x);

            Tap(run, good.transform);
            run.Do("wait 1.5");
            Assert.Single(Trolley.goodsInTrolley);
            Assert.Equal(GameStates.Paused, Pc.gameState);
            // After the good lands, the finger moves to the trolley and play stays paused.
            Near(Trolley.transform.position, Finger().position, 0.15f);

            run.Do("tap Trolley", "wait 0.6");
            Assert.True(Trolley.IsUiOpened);
            Transform inView = Trolley.goodsInTrolley[0].transform;
            // In the open view the finger points at the good, and throwing it out ends the
            // tutorial.
            Near(inView.position, Finger().position, 0.15f);
            Tap(run, inView);
            Assert.False(Pc.isTutorial);
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Finger>(), f => f.gameObject.activeInHierarchy);
            run.Do("wait 0.6");
            Assert.Empty(Trolley.goodsInTrolley);
            Assert.Equal(GameStates.Playing, Pc.gameState);
            // Once the tutorial ends, the shelves take taps again.
            Assert.NotNull(OnShelf(g => true));
        }
    }

    [Fact]
    public void Rule16_ATapOutsideTheViewInTheLastStep_TheTapOnTheGoodStillEndsTheTutorial()
    {
        // Job 16: the outside tap closes the view and play goes on; the tutorial waits for the tap on its good.
        using (GameRun run = Game())
        {
            run.Do("wait 2.2", "tap 0 0", "wait 0.7");
            // The finger sits on the good, so tapping its position takes the good.
            Tap(run, Finger());
            // The view is opened and then closed by an outside tap; the tutorial is not ended by
            // that.
            run.Do("wait 1.5", "tap Trolley", "wait 0.6", "tap 0 -6.5", "wait 1");
            Assert.False(Trolley.IsUiOpened);
            Assert.True(Pc.isTutorial);
            run.Do("tap Trolley", "wait 0.6");
            Transform good = Trolley.goodsInTrolley[0].transform;
            Near(good.position, Finger().position, 0.15f);
            Tap(run, good);
            Assert.False(Pc.isTutorial);
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Finger>(), f => f.gameObject.activeInHierarchy);
            // Normal taking works afterwards.
            Take(run, 1, g => true);
        }
    }

    [Fact]
    public void Rule16_AOneStepFingerHint_RunsItsCompletionCallbacksWhenItEnds()
    {
        // Job 16: a finger hint of one tap (the trolley tutorial's kind, not looped) ends after its tap and says so.
        using (GameRun run = Game(2))
        {
            // Init comes before a hint is built. The Tap's false marks it as not looped, per this
            // test's comment.
            FingerManager.Init();
            bool ended = false;
            FingerTutorial hint = new FingerTutorial(new Tap(Trolley.transform, false)).OnComplete(() => ended = true);
            hint.Play();
            run.Do("wait 0.5");
            // Still playing at 0.5 s; its one step is done by 1.2 s.
            Assert.True(hint.IsPlaying && !ended);
            run.Do("wait 0.7");
            Assert.True(ended);
            Assert.False(hint.IsPlaying);
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Finger>(), f => f.gameObject.activeInHierarchy);
        }
    }

    // ---------------- rules ----------------

    [Theory]
    [InlineData(false, 0.3f, true, -1f, 0.5f)]
    [InlineData(true, 0.3f, true, -1f, 0.2f)]
    [InlineData(true, 0.3f, false, -1f, 0.4f)]
    [InlineData(true, 0.05f, true, -1f, 0f)]
    [InlineData(true, 0.5f, false, 0.3f, 0.5f)]
    [InlineData(true, 0.5f, true, -1f, 0.4f)]
    [InlineData(true, -1f, true, 0.3f, 0.3f)]
    [InlineData(true, -1f, false, -1f, 0.5f)]
    public void Rule06_ItemRate_MaxInFreeMode_ThenMovesWithTheTicket(bool freeModeOver, float stored, bool won, float saved, float rate)
    {
        // Job 6: max (0.5) in free mode; then won -0.1, lost +0.1 (0..max); nothing buffered takes the saved difficulty.
        using (GameRun run = Game(3, freeModeOver, () =>
        {
            // A negative stored value means nothing is buffered, and a negative saved value means
            // no saved difficulty.
            if (stored >= 0)
            {
                BufferManager.SetVar(Vars.ItemRate, stored);
            }
            BufferManager.SetVar(Vars.IsTicketWon, won);
            if (saved >= 0)
            {
                PlayerPrefs.SetFloat("gameDifficult", saved);
            }
        }))
        {
            run.Do("wait 0.1");
            // In free mode the buffered rate is left as stored, while the shelves use 0.5 (first
            // row: stored 0.3, 4 slots). After free mode, from 0.3: a win gives 0.2, so (int)1.8 =
            // 1 slot, and a loss gives 0.4, so 3 slots. 0.05 won clamps to 0. 0.5 lost stays at
            // the max, and a saved 0.3 is ignored while a value is buffered.
            Assert.Equal(freeModeOver ? rate : stored, BufferManager.GetVar(Vars.ItemRate, -1f), 3);
            for (int k = 0; k < 5; k++)
            {
                // Checks only the lower bound of slots; Rule15 also checks the next slot.
                Assert.All(Pc.shelves[1 + 3 * k].goodsOnShelve.Take((int)(9 * rate)), g => Assert.Equal(Pc.taskGoodsList[k].name, g.name));
            }
        }
    }

    [Fact]
    public void Rule15_TheTicketMovesTheItemRateFromGameToGame_TheSceneEndSavesIt()
    {
        // Job 15: games after free mode start at max (0.5, 4 of 9 slots); won -0.1, won -0.1, lost +0.1; the last
        // Restart ends a shop scene at 0.4, which is saved.
        using (GameRun run = Game(3, true))
        {
            foreach ((bool win, int slots) in new[] { (true, 4), (true, 3), (false, 2), (false, 3) })
            {
                // 4.5 s covers the panel's close and the task list popping in, and the tap closes
                // the list.
                run.Do("wait 0.6", "tap GeorgeBad", "wait 4.5", "tap 0 0", "wait 0.6");
                Assert.All(Enumerable.Range(0, 5), k => Assert.All(Pc.shelves[1 + 3 * k].goodsOnShelve.Take(slots), g => Assert.Equal(Pc.taskGoodsList[k].name, g.name)));
                // At least one task shelf has a different good in the next slot, so the rate is no
                // higher than expected.
                Assert.Contains(Enumerable.Range(0, 5), k => Pc.shelves[1 + 3 * k].goodsOnShelve[slots].name != Pc.taskGoodsList[k].name);
                if (win)
                {
                    Speed(run, "SpeedUpButton", 2);
                    // Bad George's goods are thrown out of the trolley view to make room for the task goods.
                    for (int i = 0; i < 300 && !Pc.isCheckOutButtonAppeared; i++)
                    {
                        GoodController good = OnShelf(g => IsTask(g.name) && !InTrolley(g.name));
                        // With four goods and some of George's among them, his are thrown out
                        // through the view to free slots for task goods.
                        if (Trolley.goodsInTrolley.Count >= 4 && Trolley.Owners.ContainsValue(Characters.George))
                        {
                            run.Do("wait 1.2", "tap Trolley", "wait 0.6");
                            foreach (GoodController his in Trolley.goodsInTrolley.Where(g => Trolley.Owners[g] == Characters.George).ToList())
                            {
                                Tap(run, his.transform);
                            }
                            run.Do("tap 0 -6.5", "wait 0.5");
                        }
                        else if (good != null)
                        {
                            Tap(run, good.transform);
                        }
                        else
                        {
                            run.Do("wait 0.2");
                        }
                    }
                    run.Do("wait 0.6", "tap GoToCheckOutButton");
                }
                Speed(run, "SpeedUpButton", 7);
                // A lost round may show the result paper without paying, so either state ends the
                // wait.
                RunUntil(run, () => Pc.gameState == GameStates.Paying || Pc.finalGui.activeSelf, 40);
                if (Pc.gameState == GameStates.Paying)
                {
                    run.Do("wait 0.6");
                    Pay(run, Pc.price);
                }
                RunUntil(run, () => Pc.finalGui.activeSelf, 40);
                // The default is the opposite of the expected value, so an unset var fails.
                Assert.Equal(win, BufferManager.GetVar(Vars.IsTicketWon, !win));
                // Restart starts the next round in the same run.
                run.Do("tap FinalRestartButton", "wait 0.1");
            }
            Assert.Equal(0.4f, PlayerPrefs.GetFloat("gameDifficult"), 3);
        }
    }

    [Theory]
    [InlineData(1, false, false, false)]
    [InlineData(2, false, true, false)]
    [InlineData(3, false, false, true)]
    [InlineData(1, true, false, true)]
    public void Rule07_HelperChoiceByGameCount(int count, bool freeModeOver, bool bad, bool panel)
    {
        // Job 7: first game good George, second bad George, no panel; later games (or free mode over) the panel.
        using (GameRun run = Game(count, freeModeOver))
        {
            run.Do("wait 0.6");
            Assert.Equal(bad, Pc.george.IsBadBoy);
            Assert.Equal(panel ? 1f : 0f, Pc.switchPanelGeorge.transform.localScale.x, 2);
            // While the panel waits for a choice, the round stays Idle.
            Assert.Equal(panel ? GameStates.Idle : GameStates.ShowingTask, Pc.gameState);
        }
    }

    [Fact]
    public void Rule07_NoHelperChoiceIn15s_PicksBadGeorge()
    {
        // Job 7
        using (GameRun run = Game(3))
        {
            run.Do("wait 15");
            // Still open at 15 s; by 17 s it has picked bad George and closed.
            Assert.Equal(1f, Pc.switchPanelGeorge.transform.localScale.x, 2);
            run.Do("wait 2");
            Assert.True(Pc.george.IsBadBoy);
            Assert.Equal(0f, Pc.switchPanelGeorge.transform.localScale.x);
            Assert.Equal(GameStates.ShowingTask, Pc.gameState);
        }
    }

    [Theory]
    [InlineData(false, null)]
    [InlineData(true, "BuyButton")]
    [InlineData(true, "BackButton")]
    public void Rule07_FreeModeOver_GoodGeorgeOfferedForPurchase(bool freeModeOver, string answer)
    {
        // Job 7: good George is free in free mode, then offered; an unpaid purchase or back gives bad George.
        using (GameRun run = Game(3, freeModeOver))
        {
            run.Do("wait 0.6", "tap GeorgeGood", "wait 0.1");
            // The buy button and its voice line appear only after free mode is over.
            Assert.Equal(freeModeOver, Pc.switchPanelGeorge.buyBtn.activeSelf);
            Assert.Equal(freeModeOver, run.Output.Contains("sound buy_full_male VOICE"));
            if (answer != null)
            {
                run.Do("tap " + answer);
            }
            run.Do("wait 2.5");
            // Only the buy answer attempts the purchase, which fails as unpaid here.
            Assert.Equal(answer == "BuyButton", run.Output.Contains("purchase SKU_GEORGE_HELPER failed (unpaid)"));
            // With free mode over, both answers end with bad George.
            Assert.Equal(freeModeOver, Pc.george.IsBadBoy);
            Assert.Equal(0f, Pc.switchPanelGeorge.transform.localScale.x);
            Assert.Equal(GameStates.ShowingTask, Pc.gameState);
        }
    }

    [Theory]
    [InlineData(2, true)]
    [InlineData(3, false)]
    public void Rule15_SecondGamesEndCompletesFreeMode(int count, bool completes)
    {
        // Job 15: reaching the checkout saves the open-game count; on the second game it ends free mode.
        using (GameRun run = Shopping(count, "GeorgeBad"))
        {
            // Called directly, so the checkout is reached without the button.
            Pc.GoToCheckOut();
            Speed(run, "SpeedUpButton", 7);
            RunUntil(run, () => Pc.gameState != GameStates.Playing, 5);
            Assert.Equal(completes, PlayerPrefs.HasKey("firstFreeMode"));
            // The count is raised by one on reaching the checkout.
            Assert.Equal(count + 1, PlayerPrefs.GetInt("countOfOpenGame"));
        }
    }

    [Fact]
    public void Rule09_SpeedButtonsKeepSpeedWithin1To9()
    {
        // Job 9
        using (GameRun run = Shopping(2))
        {
            // Shopping starts at speed 2, so the first tap gives 3. Taps past 9 keep it at 9, and
            // going down it stops at 1.
            for (int s = 3; s <= 10; s++)
            {
                run.Do("tap SpeedUpButton");
                Assert.Equal(Math.Min(s, 9), Pc.gameSpeed);
            }
            for (int s = 8; s >= 0; s--)
            {
                run.Do("tap SpeedDownButton");
                Assert.Equal(Math.Max(s, 1), Pc.gameSpeed);
            }
        }
    }

    [Theory]
    [InlineData(FullTrolleyAction.PutBack)]
    [InlineData(FullTrolleyAction.PopOutFirst)]
    public void Rule10_SixSlots_FullSignFlashes_SeventhGoodPutBackOrOldestPopped(FullTrolleyAction action)
    {
        // Job 10: the scene sets PutBack; PopOutFirst is the trolley's other setting.
        using (GameRun run = Shopping())
        {
            // Set after the round starts, replacing the scene's setting.
            Pc.TrolleyControl = action;
            Take(run, 6, g => true);
            // Six goods fill six different slots.
            Assert.Equal(6, Trolley.goodsInTrolley.Select(g => g.transform.parent).Distinct().Count());
            GoodController first = Trolley.goodsInTrolley[0];
            Transform firstSlot = first.transform.parent;
            // Not a heap, so the good itself flies and can be followed.
            GoodController seventh = OnShelf(g => !g.isHeap && !InTrolley(g.name));
            Tap(run, seventh.transform);
            // The full sign shows as soon as the seventh is tapped.
            Assert.True(Pc.fullGui.gameObject.activeSelf && Pc.fullGui.localScale.x > 0);
            run.Do("wait 1.8");
            Assert.Equal(6, Trolley.goodsInTrolley.Count);
            bool putBack = action == FullTrolleyAction.PutBack;
            Assert.Equal(putBack, Trolley.goodsInTrolley.Contains(first));
            Assert.Equal(!putBack, Trolley.goodsInTrolley.Contains(seventh));
            // PutBack returns the seventh to its own slot; PopOutFirst puts it in the oldest
            // good's slot.
            Assert.Same(putBack ? seventh.originPlaceHolder : firstSlot, seventh.transform.parent);
        }
    }

    [Fact]
    public void Rule10_SecondGoodOfANameGoesToExtraAndBack_TaskCountedOnce()
    {
        // Job 10
        using (GameRun run = Shopping())
        {
            // Waits for a non-heap task good in view, so the second tap uses the same good kind.
            RunUntil(run, () => Pc.taskGoodsList.Any(t => OnShelf(g => g.name == t.name && !g.isHeap) != null), 10);
            string name = Pc.taskGoodsList.Select(t => t.name).First(n => OnShelf(g => g.name == n && !g.isHeap) != null);
            int k = Pc.taskGoodsList.FindIndex(t => t.name == name);
            Take(run, 1, g => g.name == name);
            run.Do("wait 0.5");
            Assert.Equal(1, Pc.taskGoodsInTrolleyCount);
            // The task's dash grows to 0.65 and the other dashes stay at 0.
            Assert.Equal(0.65f, Pc.taskDashesList[k].localScale.x, 2);
            Assert.True(Pc.taskDashesList.Where((d, i) => i != k).All(d => d.localScale.x == 0));

            GoodController second = OnShelf(g => g.name == name);
            Tap(run, second.transform);
            // The second good of that name moves to EXTRA at once and is not counted.
            Assert.Equal("EXTRA", second.transform.parent.name);
            Assert.Single(Trolley.goodsInTrolley);
            Assert.Equal(1, Pc.taskGoodsInTrolleyCount);
            run.Do("wait 1.8");
            // After 1.8 s it is back in its slot, on its shelf and tappable again.
            Assert.Same(second.originPlaceHolder, second.transform.parent);
            Assert.Contains(second, second.parentShelve.goodsOnShelve);
            Assert.True(second.Bc2d.enabled);
        }
    }

    [Fact]
    public void Rule13_EmptyTrolleyGoesStraightToTheResultPaper()
    {
        // Job 13
        using (GameRun run = Shopping(2))
        {
            Pc.GoToCheckOut();
            Speed(run, "SpeedUpButton", 7);
            RunUntil(run, () => Pc.finalGui.activeSelf, 15);
            // With an empty trolley the round skips paying and the cashier's check.
            Assert.DoesNotContain("Please pay the money", run.Output);
            Assert.Equal(0, Count(run.Output, "trigger Check Cashier"));
            Assert.All(Pc.taskGoodsList, g => Assert.Same(Pc.resultPapreListPlaceholderGroup, g.transform.parent.parent));
            // Every task good goes to the result paper with its cross at 1.6.
            Assert.All(Pc.taskPapreListCrosses, c => Assert.Equal(1.6f, c.localScale.x, 2));
            Assert.False(BufferManager.GetVar(Vars.IsTicketWon, true));
        }
    }

    [Fact]
    public void Rule14_MoneyPastThePriceIsRefused()
    {
        // Job 14: with one good the price is 3..9, so a 10 passes it, tapped or dragged onto the plate.
        using (GameRun run = Shopping(2))
        {
            Take(run, 1, g => true);
            ToPaying(run, false);
            // allMoney[0] is the 10 bill tapped below.
            MoneyController bill = PayingController.Instance.allMoney[0];
            run.Do("tap Bill10-1", "wait 0.4");
            // Each refusal plays the "hp" voice once, for the tap and then the drag.
            Assert.Equal(1, Count(run.Output, "sound hp VOICE"));
            run.Do("drag Bill10-1 0 0.2", "wait 0.4");
            Assert.Equal(2, Count(run.Output, "sound hp VOICE"));
            Assert.Equal(0, Pc.payed);
            Assert.Empty(Pc.moneyOnThePlate);
            // The refused bill goes back to its origin.
            Near(bill.origin.position, bill.transform.position);
            Assert.Equal("<", PayingController.Instance.payingSignMesh.text);
        }
    }

    [Fact]
    public void Rule15_FourTaskGoodsInAFullTrolleyLoseTheTicket()
    {
        // Job 15: the ticket needs all five task goods; the full trolley keeps George from adding the fifth.
        using (GameRun run = Shopping())
        {
            // Speed 2 + 2 = 4.
            Speed(run, "SpeedUpButton", 2);
            Take(run, 4, g => IsTask(g.name));
            // Four task goods and two others fill all six slots, so no fifth task good can come
            // in.
            Take(run, 2, g => !IsTask(g.name));
            Assert.False(Pc.isCheckOutButtonAppeared);
            ToPaying(run, false);
            Pay(run, Pc.price);
            RunUntil(run, () => Pc.finalGui.activeSelf, 40);
            // Four of the six marks are ticks, and Mom still goes through GiveTicket after the
            // loss.
            Assert.Equal(4, Enumerable.Range(0, 6).Count(i => Mark(Pc.hippoList, i) == "Tick"));
            Assert.False(BufferManager.GetVar(Vars.IsTicketWon, true));
            Assert.DoesNotContain("sound mp_add_18 VOICE", run.Output);
            Assert.Contains("trigger GiveTicket Mom", run.Output);
        }
    }
}
