/*
 * Runs one round of a supermarket mini-game as a per-frame state machine. Start resets the round,
 * lays out the shelves and the shopping list, and parks the list goods on the task paper. Update
 * then dispatches on gameState: it pops the list open, scrolls the shop while playing, tracks
 * dragged money while paying, and walks through the results. Go begins the shopping phase, and
 * reaching the checkout hands control to PayingController. An exact payment fades back to the
 * shopping scene to show each character's result list. The round's state lives in this singleton's
 * fields: taskGoodsList, the payed and price pair, and moneyOnThePlate, which records the bills
 * already counted into payed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using Supermarket;
using UnityEngine;
using UnityEngine.UI;

public partial class PlaygroundController : MonoBehaviour
{
    //---------------- LINKS ---------------

    [Header("Character")] public Mother mother;
    public Father batya;
    public George george;
    public Hippo hippo;
    public Cashier cashier;

    [Header("Game Stage")] public Transform checkoutTranasform;

    public GameObject ShoppingGame;
    public GameObject PayingGame;
    public GameObject goodPrefab;
    public Transform shop;
    public GameObject speedUpButton;
    public GameObject speedDownButton;
    public Transform shelvesGroup;
    public Transform taskPlaceholderGroup;
    public Transform taskPapreListPlaceholderGroup;
    public Transform resultPapreListPlaceholderGroup;
    public Transform gameTaskTaskListTaskListCROSSESTransform;
    public Transform taskMom;
    public Transform taskList;
    private GameObject gameTaskHolder;
    public Transform scaleHippo;
    public Animator GameScaleAnimator;
    public TextMesh ScreenPriceMesh;
    public MeshRenderer ScreenPriceRenderer;
    [HideInInspector] public int price;
    public Transform gameBounds;
    [SerializeField] [Range(0, 1)] private float maxItemRate;

    [Header("UI")] public SpriteRenderer faderForLists;
    public Image faderUI;
    public Transform taskGUI;
    public Transform fullGui;
    public GameObject finalGui;
    public GameObject scaleUIGameObject;
    public RectTransform GoToCheckOutbutton;
    public SwitchPersonge switchPanelGeorge;
    public RectTransform pauseCanvas;
    public Text itemRateText;

    [Header("Lists")] public List<Sprite> allGoodsSpriteNames;
    public Parallax[] parallaxes;
    public GameObject[] shelvesPrefabs;
    public Transform[] taskDashesList;
    [HideInInspector] public List<GoodController> allGoodsList;
    [HideInInspector] public List<GoodController> animatedObjects;
    [HideInInspector] public List<GoodController> taskGoodsList;
    [HideInInspector] public List<ShelveController> shelves;
    [HideInInspector] public List<MoneyController> moneyOnThePlate;

    [HideInInspector] public List<Transform> taskPapreListPlaceholders;
    [HideInInspector] public List<Transform> resultPapreListPlaceholders;
    [HideInInspector] public List<Transform> taskPapreListCrosses;
    public Transform[] taskPapreListWritings;

    public ResulttList georgeList;
    public ResulttList hippoList;

    [HideInInspector] public bool isTutorial;
    [HideInInspector] public TrolleyTutorial trolleyTutorial;
    public FullTrolleyAction TrolleyControl;

    public SpriteRenderer payingPayedAndPriceBG;

    public MoneyController activeBill { get; set; }

    public int taskGoodsInTrolleyCount { get; set; }

    public int payed { get; set; }

    public float gameSpeed { get; set; }

    public bool isBillCaptured { get; set; }

    public bool isTouchEnabled { get; set; }

    public bool isCheckOutButtonAppeared { get; set; }

    public bool isCheckOutButtonPressed { get; set; }

    /// <summary>
    /// Assigned in Awake, so the last controller to wake wins; DefrostWorld and outside code reach
    /// the round state through it.
    /// </summary>
    public static PlaygroundController Instance = null;

    private bool clickToPaper;

    /// <summary>
    /// Seconds until the next laugh; Laughing compares laughingTimer against it and then rerolls
    /// it.
    /// </summary>
    private float nextLaughDelay;
    private float laughingTimer;

    public GameStates gameState { get; set; }

    public static Action OnFirsGameComplete;

    private int countObjectOfTask;
    private int countOfOpenGame;
    private float lastShelvePosition;

    //GameScale
    private float maxScaleDist;
    /// <summary>
    /// Local x span of the scale marker; UpdateGameScale maps the hippo's remaining distance onto
    /// 0..12.5 with it.
    /// </summary>
    private readonly float maxHippoDist = 12.5f;
    private List<Transform> taskGoodsPlaceholdersList = new List<Transform>();
    private List<Animator> playersAnimators = new List<Animator>();

    private Coroutine autoPlay;

    /// <summary>
    /// Number of list entries matched in the trolley, filled by ShowResultCount; a value of 5
    /// triggers applause in ShowResult.
    /// </summary>
    private int resultGoals;

    /// <summary>
    /// These four flags make ShowTask and ShowResult start their work once, even though Update
    /// calls them every frame while in the matching state.
    /// </summary>
    private bool isTaskStarted;
    private bool isTaskCompleted;
    private bool isResultStarted;
    private bool isResultCompleted;

    [SerializeField] private Collider2D palteC2d;
    /// <summary>
    /// Cached so the many position and scale resets below don't rebuild the vectors each time.
    /// </summary>
    Vector3 zeroVec = Vector3.zero;
    Vector3 oneVec = Vector3.one;
    private SupermarketUtil supermarketUtils;
    private Camera mainCamera;

    void Awake()
    {
        Instance = this;
        supermarketUtils = new SupermarketUtil();
        mainCamera = Camera.main;
        // The parent of the mother sprite holds both the task paper and the result paper, so
        // activating it shows either one.
        gameTaskHolder = taskMom.parent.gameObject;
        laughingTimer = 0f;
        // Random.Range with int arguments excludes the max, so the first delay is a whole number
        // from 5 to 9 seconds.
        nextLaughDelay = UnityEngine.Random.Range(5, 10);
    }


    /// <summary>
    /// Removes only the first element whose Equals matches, then stops; with no match the list is
    /// left unchanged. Taking a non-generic IList lets any list type be passed.
    /// </summary>
    public void RemoveObjectFromList(GoodController item, System.Collections.IList list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Equals(item))
            {
                list.RemoveAt(i);
                return;
            }
        }
    }

    public void HideGoToChekOutButton()
    {
        isCheckOutButtonAppeared = false;
        // Local x 0 is the hidden resting spot; InitGUI resets the button to the same point.
        GoToCheckOutbutton.DOLocalMoveX(0f, 0.5f).SetEase(Ease.OutBack);
    }

    public void CheckIfTaskComplete()
    {
        // Only exactly five list goods show the button; four or six hide it again, so this is
        // re-run after every trolley change and in DefrostWorld.
        if (taskGoodsInTrolleyCount == 5)
        {
            if (!isCheckOutButtonAppeared)
                InitGoToCheckOutButton();
        }
        else
        {
            if (isCheckOutButtonAppeared)
                HideGoToChekOutButton();
        }
    }

    /// <summary>
    /// Once the player has pressed the button it never slides back in, even if the count returns to
    /// five.
    /// </summary>
    private void InitGoToCheckOutButton()
    {
        if (isCheckOutButtonPressed == false)
        {
            GoToCheckOutbutton.DOLocalMoveX(-210f, 0.5f).SetEase(Ease.OutBack);
            GoToCheckOutbutton.gameObject.SetActive(true);
            isCheckOutButtonAppeared = true;
        }
    }

    /// <summary>
    /// Jumps the shop left by (checkout x − 20), e.g. a checkout at x 150 moves the shop 130 units
    /// left, and resets the scroll speed to 2.
    /// </summary>
    public void GoToCheckOut()
    {
        scaleUIGameObject.SetActive(false);
        shop.position = new Vector3(shop.position.x - checkoutTranasform.position.x + 20, shop.position.y,
            shop.position.z);
        gameSpeed = 2;
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift unvisited items; destroyed Unity objects also
    /// compare equal to null and are dropped.
    /// </summary>
    public static void ClearListGaps(List<GoodController> list)
    {
        if (list.Count > 0)
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i] == null)
                    list.RemoveAt(i);
            }
    }

    /// <summary>
    /// Stops the shopping scene: goods lose their colliders, tweens of goods in flight are paused,
    /// and animators, shelf goods and the checkout button are switched off. DefrostWorld is its
    /// counterpart.
    /// </summary>
    public void FreezeWorld()
    {
        ClearListGaps(animatedObjects);
        foreach (GoodController obj in animatedObjects)
        {
            if (obj != null)
            {
                obj.Bc2d.enabled = false;
                // Goods already parented under a placeholder are left alone; DOTogglePause flips
                // the pause state, so freezing twice in a row would resume these tweens.
                if (!obj.transform.parent.CompareTag("placeholder"))
                    obj.transform.DOTogglePause();
            }
        }

        ActiveAllAnimator(false);
        ActiveAllProducts(false);

        HideGoToChekOutButton();
    }

    /// <summary>
    /// Instead of unpausing, goods that were in flight and still know their shelf slot are sent
    /// back to the shelf, and list goods are scaled back up from 0.
    /// </summary>
    public void DefrostWorld()
    {
        ClearListGaps(animatedObjects);
        foreach (GoodController obj in Instance.taskGoodsList)
        {
            if (obj != null)
            {
                obj.transform.DOScale(oneVec, 0.3f);
            }
        }

        foreach (var good in animatedObjects)
        {
            if (good != null && !good.transform.parent.CompareTag("placeholder") && good.originPlaceHolder != null)
                good.moveBackOnShelve(good);
        }

        ActiveAllAnimator(true);
        ActiveAllProducts(true);

        // Re-evaluates the trolley count so the checkout button hidden by FreezeWorld comes back
        // if five list goods are still in place.
        CheckIfTaskComplete();
    }

    /// <summary>
    /// Places the marker at the start of the scale, mirrored by the negative x scale, and records
    /// the hippo's starting distance to the end of the shop.
    /// </summary>
    void InitScaleHippo()
    {
        scaleHippo.localPosition = new Vector3(0, scaleHippo.localPosition.y, -0.01f);
        scaleHippo.localScale = new Vector3(-0.7f, 0.7f, 1);
        // Depends on Go calling AddExtraShelves first, since that moves gameBounds to the shop's
        // final end.
        maxScaleDist = gameBounds.position.x - hippo.transform.position.x;
    }

    void InitGUI()
    {
        // Resets the paying display and the buttons for a new round; the dashes and fullGui start
        // at scale 0 so they can be animated in later.
        taskGUI.position = new Vector3(0, 10f, 0);
        price = 0;
        ScreenPriceMesh.text = "0";
        ScreenPriceRenderer.sortingOrder = 3;
        ScreenPriceRenderer.sortingLayerName = "Back";

        payed = 0;
        isCheckOutButtonPressed = false;
        GoToCheckOutbutton.localPosition = zeroVec;
        speedUpButton.SetActive(false);
        speedDownButton.SetActive(false);
        GameScaleAnimator.enabled = false;
        isCheckOutButtonAppeared = false;
        scaleUIGameObject.SetActive(true);
        GoToCheckOutbutton.gameObject.SetActive(true);
        finalGui.SetActive(false);
        foreach (Transform dash in taskDashesList)
            dash.localScale = zeroVec;
        fullGui.localScale = zeroVec;
    }

    void InitShelves()
    {
        // Shelf layout starts at the screen's left edge, and the util advances lastShelvePosition
        // by ref as it places each shelf.
        lastShelvePosition = GetScreen.left;
        supermarketUtils.LocateShelvesRandomly(shelvesPrefabs, shelves, shelvesGroup, ref lastShelvePosition, ref gameBounds);
        foreach (ShelveController shelve in shelves)
        {
            shelve.LocateGoods();
        }
    }

    /// <summary>
    /// Extends the row from where InitShelves stopped, then moves gameBounds to the new end;
    /// UpdateCameraMovement scrolls until the camera is within 7 units of it.
    /// </summary>
    void AddExtraShelves()
    {
        supermarketUtils.AddExtraShelves(shelves, ref lastShelvePosition, shelvesGroup, taskGoodsList, allGoodsList, george);
        gameBounds.position = new Vector3(lastShelvePosition, 0, 0);
    }

    void LocateCheckOut()
    {
        // Puts the checkout right after the last shelf, so it must run after AddExtraShelves.
        checkoutTranasform.transform.position = new Vector3(lastShelvePosition, checkoutTranasform.transform.position.y, checkoutTranasform.transform.position.z);
    }

    /// <summary>
    /// Appends without clearing, so each call adds the six animators again; ActiveAllAnimator then
    /// toggles duplicates more than once, with the same result.
    /// </summary>
    public void InitPlayersAnimators()
    {
        this.playersAnimators.Add(mother.animator);
        this.playersAnimators.Add(batya.animator);
        this.playersAnimators.Add(hippo.animator);
        this.playersAnimators.Add(george.animator);
        this.playersAnimators.Add(cashier.animator);
        this.playersAnimators.Add(TrolleyController.Instance.animator);

        ActiveAllAnimator(true);
        batya.Move();
        hippo.Move();
    }

    void UpdateCameraMovement()
    {
        // Scrolls the shop left while the end of the shop is more than 7 units right of the
        // camera; at gameSpeed 2 and 60 fps the shop moves about 0.033 units per frame.
        if (gameBounds.position.x - mainCamera.transform.position.x > 7)
        {
            shop.position -= new Vector3(Time.deltaTime * gameSpeed, 0f, 0f);
            for (int i = 0; i < shelves.Count; i++)
                shelves[i].ActiveProduct();

            for (int y = 0; y < parallaxes.Length; y++)
                parallaxes[y].ParallaxMove(gameSpeed);
        }
        else
        {
            // Leaving the Playing state here makes this branch run only once. The completion event
            // fires when the stored open count is 2, before SaveCountOfOpenGame records this
            // round.
            gameState = GameStates.CheckOutAnimatoin;
            PayingController.Instance.InitCheckoutAnimationScene();
            if (ProjectInformation.Instance.GetCountOfOpenGame() == 2)
            {
                OnFirsGameComplete.Invoke();
            }

            ProjectInformation.Instance.SaveCountOfOpenGame();
        }
    }

    public void HideGUI()
    {
        speedDownButton.SetActive(false);
        speedUpButton.SetActive(false);
    }

    /// <summary>
    /// Parks each list good on a task paper slot at scale 0 so ShowTaskroutine can pop them in, and
    /// moves the mother and the list off to the side. It needs at least as many slots as list
    /// goods.
    /// </summary>
    void InitTaskScene()
    {
        foreach (Transform child in taskPapreListWritings)
            child.localScale = zeroVec;
        taskMom.localPosition = new Vector3(20, 0, 0);
        taskList.localPosition = new Vector3(200, -12, 0);

        gameTaskHolder.SetActive(true);

        foreach (Transform child in taskPapreListPlaceholderGroup)
        {
            taskPapreListPlaceholders.Add(child);
        }

        for (int i = 0; i < taskGoodsList.Count; i++)
        {
            Transform good = taskGoodsList[i].transform;
            good.parent = taskPapreListPlaceholders[i];
            good.localPosition = zeroVec;
            good.Rotate(zeroVec);
            good.localScale = zeroVec;
        }

        isTaskCompleted = false;
        ActiveAllProducts(false);
        // Crosses start hidden and are collected in order, so their indices line up with the paper
        // slots.
        foreach (Transform child in gameTaskTaskListTaskListCROSSESTransform)
        {
            child.localScale = zeroVec;
            taskPapreListCrosses.Add(child);
        }
    }

    /// <summary>
    /// The first frame in ShowingTask starts the reveal coroutine and dims the background. Later
    /// frames close the list on a click, but only after every good has been shown.
    /// </summary>
    public void ShowTask()
    {
        if (isTaskStarted == false)
        {
            isTaskStarted = true;
            faderForLists.DOFade(0.4f, 0.5f).SetEase(Ease.Linear);
            autoPlay = StartCoroutine(ShowTaskroutine());
        }
        else if (isTaskCompleted && Input.GetMouseButtonDown(0) &&
                 !(gameState == GameStates.Idle || gameState == GameStates.Playing))
            ClikListTask();
    }

    IEnumerator ShowTaskroutine()
    {
        // Waits one frame before starting the tweens.
        yield return null;
        Vector3 scaleSmall = oneVec * 1.6f;
        Vector3 scaleBig = oneVec * 1.8f;
        taskList.localPosition = zeroVec;
        taskMom.DOLocalMove(zeroVec, 0.5f);

        for (int i = 0; i < taskGoodsList.Count; i++)
        {
            AudioController.PlaySound("buublePop");
            // Each good pops to 1.8x and the loop waits for its 0.4 s tween, so the goods appear
            // one after another with their writing following.
            yield return taskGoodsList[i].transform.DOScale(scaleBig, 0.4f).SetEase(Ease.OutBack)
                .WaitForCompletion();
            taskPapreListWritings[i].transform.DOScale(scaleSmall, 0.2f);
            // On the third good the mother starts talking; the flag is cleared after the clip's
            // length, which PlaySound returns.
            if (i == 2)
            {
                Animator taskMomAnimator = taskMom.GetChild(0).GetComponent<Animator>();
                taskMomAnimator.SetBool("Talk", true);
                float duration = AudioController.PlaySound("We have 5 things on the list", StreamGroup.VOICE);
                DOVirtual.DelayedCall(duration, () => taskMomAnimator.SetBool("Talk", false), false);
            }
        }

        isTaskCompleted = true;

        // Closes the list on its own after 2 s unless the player has already moved the game on.
        yield return new WaitForSeconds(2f);
        if (!(gameState == GameStates.Idle || gameState == GameStates.Playing))
            ClikListTask();
    }

    /// <summary>
    /// Moves the list goods onto the result paper, then appends the first trolley good whose name
    /// is not on the list. At most one is added because of the break: with a list of 5 and a
    /// trolley holding an apple on the list and a cake that is not, the cake becomes a sixth entry.
    /// </summary>
    public void InitResult()
    {
        foreach (Transform child in resultPapreListPlaceholderGroup)
        {
            resultPapreListPlaceholders.Add(child);
        }

        for (int i = 0; i < taskGoodsList.Count; i++)
        {
            Transform good = taskGoodsList[i].transform;
            good.parent = resultPapreListPlaceholders[i];
            good.localPosition = zeroVec;
            good.Rotate(zeroVec);
            good.localScale = zeroVec;
        }

        GoodController addGood;
        for (int i = 0; i < TrolleyController.Instance.goodsInTrolley.Count; i++)
        {
            addGood = TrolleyController.Instance.goodsInTrolley[i];
            foreach (GoodController good in taskGoodsList)
            {
                if (good.name == TrolleyController.Instance.goodsInTrolley[i].name)
                {
                    addGood = null;
                    break;
                }
            }

            if (addGood != null)
            {
                taskGoodsList.Add(addGood);
                break;
            }
        }

        HideGoToChekOutButton();

        foreach (Transform child in taskPapreListWritings)
            child.localScale = zeroVec;

        TrolleyController.Instance.Bc2d.enabled = false;
        TrolleyController.Instance.animator.enabled = false;
        ActiveAllProducts(false);

        gameTaskHolder.SetActive(true);
        taskList.DOLocalMove(zeroVec, 0.4f);
        taskMom.DOLocalMove(zeroVec, 0.4f);


        // Only after taskGUI has slid away are the trolley goods moved onto the result slots, at
        // scale 0 and on the interface layer at order 4 so they draw above the paper. This needs a
        // slot for every trolley good.
        taskGUI.DOMoveY(10, 0.3f).OnComplete(() =>
        {
            for (int i = 0; i < TrolleyController.Instance.goodsInTrolley.Count; i++)
            {
                Transform good = TrolleyController.Instance.goodsInTrolley[i].transform;
                good.parent = resultPapreListPlaceholders[i];
                good.localPosition = zeroVec;
                good.Rotate(zeroVec);
                good.localScale = zeroVec;
                SpriteRenderer goodSpriteRenderer = TrolleyController.Instance.goodsInTrolley[i].spriteRenderer;
                goodSpriteRenderer.sortingLayerName = "interface";
                goodSpriteRenderer.sortingOrder = 4;
            }
        });

        PayingController.Instance.MoneyGUI.transform
            .DOLocalMoveY(PayingController.Instance.MoneyGUI.transform.position.y - 3, 0.8f).SetEase(Ease.OutBack);

        batya.Stand();
        hippo.Stand();

        speedUpButton.SetActive(false);
        speedDownButton.SetActive(false);
    }

    /// <summary>
    /// The first call counts goals and either starts ShowResultine for an empty trolley or marks
    /// the result done. Later frames then set GameOver, with applause for a full score of 5.
    /// </summary>
    void ShowResult()
    {
        if (isResultStarted == false)
        {
            isResultStarted = true;
            finalGui.SetActive(false);
            ShowResultCount();
            if (TrolleyController.Instance.goodsInTrolley.Count == 0)
            {
                StartCoroutine(ShowResultine());
            }
            else
            {
                isResultCompleted = true;
            }
        }
        else if (isResultCompleted)
        {
            gameState = GameStates.GameOver;
            if (resultGoals == 5)
            {
                AudioController.PlaySound("applause");
            }
        }
    }

    /// <summary>
    /// The ticket counts as won when at least five trolley goods matched the list, summed over
    /// every ShowResult(personage, list) call this round. The flag is stored so GetItemRate can
    /// adjust the next round.
    /// </summary>
    public void MomEndSays()
    {
        faderForLists.DOFade(0, 0.5f).SetEase(Ease.Linear);
        georgeList.HideList();
        hippoList.HideList();
        bool isWon = countObjectOfTask >= 5;
        OBTAVEL.BufferManager.SetVar(Vars.IsTicketWon, isWon);
        mother.GiveTicket(isWon);
    }

    /// <summary>
    /// Counts a list entry once if any trolley good has the same name, so duplicates in the trolley
    /// don't raise the count.
    /// </summary>
    public void ShowResultCount()
    {
        for (int i = 0; i < taskGoodsList.Count; i++)
        {
            if (IsCompleteTask(i))
            {
                resultGoals++;
            }
        }
    }

    bool IsCompleteTask(int taskIndex)
    {
        foreach (GoodController good in TrolleyController.Instance.goodsInTrolley)
        {
            if (taskGoodsList[taskIndex].name == good.name)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Marker x = 12.5 − dist / maxScaleDist × 12.5. With maxScaleDist 100 and the hippo 40 units
    /// from the end, x = 7.5. Past x 9, that is within 28% of the starting distance, the scale
    /// animator turns on and stays on.
    /// </summary>
    void UpdateGameScale()
    {
        float hippoDist = gameBounds.position.x - hippo.transform.position.x;
        scaleHippo.localPosition =
            new Vector3(maxHippoDist - (hippoDist / maxScaleDist * maxHippoDist), scaleHippo.localPosition.y, -0.01f);
        if (scaleHippo.localPosition.x > 9)
        {
            GameScaleAnimator.enabled = true;
        }
    }

    void CreateCheckOutBeep()
    {
        // Calls PlayCheckoutBeep every 2 s after a 2 s delay; the beep itself only sounds near the
        // end of the shop while playing.
        InvokeRepeating("PlayCheckoutBeep", 2, 2);
    }

    void PlayCheckoutBeep()
    {
        if (scaleHippo.localPosition.x > 9 && gameState == GameStates.Playing)
        {
            AudioController.PlaySound("CheckoutCasa", StreamGroup.FX);
        }
    }

    /// <summary>
    /// Colors and signs the total against the price. An exact match disables every bill, then waits
    /// for the applause clip's length before fading back to the shopping scene to show the hippo's
    /// list.
    /// </summary>
    public void UpdateCheckOutPayed()
    {
        PayingController.Instance.payingGUIPayedMesh.text = payed.ToString();

        if (payed == price)
        {
            foreach (MoneyController bill in PayingController.Instance.allMoney)
            {
                bill.Bc2d.enabled = false;
            }

            PayingController.Instance.payingPayedAndPriceBG.color = new Color(0, 1, 0);
            PayingController.Instance.payingSignMesh.text = "=";
            // The delay is the clip duration returned by PlaySound; the false argument keeps the
            // call on scaled time.
            DOVirtual.DelayedCall(AudioController.PlaySound("applause"), () =>
            {
                // Idle during the fade keeps Update from running any state logic until
                // ShowingResult is set inside the fade.
                gameState = GameStates.Idle;
                Fader(() =>
                {
                    PayingGame.SetActive(false);
                    ShoppingGame.SetActive(true);
                    pauseCanvas.gameObject.SetActive(true);
                    gameState = GameStates.ShowingResult;
                    ShowResult(Characters.Hippo, hippoList);
                });
            }, false);
        }
        else if (payed < price)
        {
            payingPayedAndPriceBG.color = Color.yellow;
            PayingController.Instance.payingSignMesh.text = "<";
        }
        else if (payed > price)
        {
            payingPayedAndPriceBG.color = Color.red;
            PayingController.Instance.payingSignMesh.text = ">";
        }
    }


    /// <summary>
    /// While a bill is held it follows the touch, and it is released when no finger or more than
    /// one finger is down. A drop off the plate sends the bill back and refunds it if it had been
    /// counted. A drop on the plate adds its value only if the total stays within the price.
    /// </summary>
    private void UpdateActiveBill()
    {
        if (isBillCaptured)
        {
            if (activeBill != null)
                activeBill.transform.position =
                    new Vector3(InputManager.Instance.GetTouchPosition().x,
                        InputManager.Instance.GetTouchPosition().y, 0);
            if (Input.touchCount == 0 || Input.touchCount > 1)
            {
                isBillCaptured = false;
                activeBill.Bc2d.enabled = true;
                if (!palteC2d.OverlapPoint(InputManager.Instance.GetTouchPosition()))
                {
                    activeBill.moveBack();
                    if (IsBillOnThePlate(activeBill))
                    {
                        payed -= activeBill.value;
                        PayingController.Instance.payingGUIPayedMesh.text = payed.ToString();
                        moneyOnThePlate.Remove(activeBill);
                    }

                    activeBill = null;
                }
                else
                {
                    if (activeBill.value == 1 || activeBill.value == 2)
                    {
                        // Values 1 and 2 are treated as coins; Random.Range(1, 4) with ints picks
                        // clip 1, 2 or 3.
                        AudioController.PlaySound("CoinDrop_" + UnityEngine.Random.Range(1, 4));
                    }
                    else
                    {
                        AudioController.PlaySound("BillCount_" + UnityEngine.Random.Range(1, 4));
                    }

                    if (!IsBillOnThePlate(activeBill))
                    {
                        // The total is never pushed past the price: with price 7 and payed 5, a 5
                        // bill would make 10, so it is rejected and sent back.
                        if (payed + activeBill.value <= price)
                        {
                            payed += activeBill.value;
                            PayingController.Instance.payingGUIPayedMesh.text = payed.ToString();
                            moneyOnThePlate.Add(activeBill);
                        }
                        else
                        {
                            AudioController.Release(StreamGroup.VOICE);
                            AudioController.PlaySound("hp", StreamGroup.VOICE);
                            activeBill.moveBack();
                        }
                    }

                    activeBill = null;
                }

                UpdateCheckOutPayed();
            }
        }
    }

    /// <summary>
    /// Tapping toggles a bill. One on the plate is refunded and returned; any other flies to a
    /// random plate spot and is counted if it fits. The parameter shares the property's name, so
    /// the activeBill property itself is not changed here.
    /// </summary>
    public void TapBillActive(MoneyController activeBill)
    {
        isBillCaptured = false;
        activeBill.Bc2d.enabled = true;
        if (IsBillOnThePlate(activeBill))
        {
            payed -= activeBill.value;
            PayingController.Instance.payingGUIPayedMesh.text = payed.ToString();
            moneyOnThePlate.Remove(activeBill);
            activeBill.moveBack();
            UpdateCheckOutPayed();
        }
        else if (!IsBillOnThePlate(activeBill))
        {
            // Random float ranges pick a landing spot within x −4..4 and y −0.75..1.2.
            Vector3 endpos = new Vector3(UnityEngine.Random.Range(-4f, 4f), UnityEngine.Random.Range(-0.75f, 1.2f), 0);
            activeBill.transform.DOMove(endpos, 0.25f);
            if (payed + activeBill.value <= price)
            {
                payed += activeBill.value;
                PayingController.Instance.payingGUIPayedMesh.text = payed.ToString();
                moneyOnThePlate.Add(activeBill);
            }
            else
            {
                AudioController.Release(StreamGroup.VOICE);
                AudioController.PlaySound("hp", StreamGroup.VOICE);
                activeBill.moveBack();
            }

            UpdateCheckOutPayed();
        }

        if (activeBill.value == 1 || activeBill.value == 2)
        {
            AudioController.PlaySound("CoinDrop_" + UnityEngine.Random.Range(1, 4));
        }
        else
        {
            AudioController.PlaySound("BillCount_" + UnityEngine.Random.Range(1, 4));
        }
    }

    /// <summary>
    /// Membership uses Equals on each bill, the same test as RemoveObjectFromList.
    /// </summary>
    private bool IsBillOnThePlate(MoneyController bill)
    {
        foreach (MoneyController billInList in moneyOnThePlate)
        {
            if (billInList.Equals(bill))
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Starts shopping. The auto-close coroutine is stopped first, then George's list is built, the
    /// shelf row is extended, and the checkout is placed at the new end. The scale distance is
    /// measured only after that, and the state switches to Playing last.
    /// </summary>
    public void Go()
    {
        if (autoPlay != null)
        {
            StopCoroutine(autoPlay);
        }

        if (george.IsBadBoy)
            george.BadSkin();
        george.CreateList(taskGoodsList, shelves);
        AddExtraShelves();
        LocateCheckOut();
        CreateCheckOutBeep();
        InitScaleHippo();
        InitPlayersAnimators();
        ActiveAllProducts(true);
        speedUpButton.SetActive(true);
        speedDownButton.SetActive(true);
        gameState = GameStates.Playing;
        AudioController.Release(StreamGroup.VOICE);
        if (!george.IsBadBoy)
        {
            string[] voiceNames = {
                "mp_add_7",
                "mp_add_8"
            };
            AudioController.PlaySound(voiceNames, StreamGroup.VOICE);
        }
    }

    public void Start()
    {
        // A zero duration sets the list fader's alpha to 0 at once.
        faderForLists.DOFade(0f, 0);
        Init();
    }

    /// <summary>
    /// Keeps only the trolley goods that Owners maps to this character, and records 1 for a name on
    /// the list and 0 otherwise. Each match also adds to countObjectOfTask, which MomEndSays reads.
    /// </summary>
    public void ShowResult(Characters personage, ResulttList list)
    {
        List<int> results = new List<int>();
        List<Sprite> sprites = new List<Sprite>();
        for (int i = 0; i < TrolleyController.Instance.goodsInTrolley.Count; i++)
        {
            if (TrolleyController.Instance.Owners[TrolleyController.Instance.goodsInTrolley[i]] == personage)
            {
                sprites.Add(TrolleyController.Instance.goodsInTrolley[i].spriteRenderer.sprite);
                if (supermarketUtils.CheckTheContents(TrolleyController.Instance.goodsInTrolley[i].name, taskGoodsList))
                {
                    results.Add(1);
                    countObjectOfTask++;
                }
                else
                {
                    results.Add(0);
                }
            }
        }

        list.gameObject.SetActive(true);
        faderForLists.DOFade(0.4f, 0.5f).SetEase(Ease.Linear);
        list.ShowList();
        list.ShowResult(sprites, results, personage);
    }

    /// <summary>
    /// True shows the character switch panel and calls its Init once the scale-up finishes; false
    /// goes straight to showing the task.
    /// </summary>
    void ShowSwitchJeorge(bool showTable)
    {
        if (showTable)
        {
            switchPanelGeorge.ActiveAnimation(true);
            switchPanelGeorge.transform.DOScale(oneVec, 0.5f).OnComplete(() => { switchPanelGeorge.Init(); });
        }
        else
        {
            gameState = GameStates.ShowingTask;
        }
    }

    /// <summary>
    /// Resets the round. Until free mode is complete, the stored open count chooses George's
    /// variant: 1 good, 2 bad, and any other count shows the switch panel. Shelves are built before
    /// CreateList because the list is drawn from them, and InitTaskScene runs last because it
    /// reparents the list goods.
    /// </summary>
    private void Init()
    {
        countObjectOfTask = 0;
        ShoppingGame.SetActive(true);
        PayingGame.SetActive(false);
        isBillCaptured = false;
        moneyOnThePlate.Clear();
        gameSpeed = 2;
        resultGoals = 0;
        taskGoodsInTrolleyCount = 0;
        if (ProjectInformation.Instance.GetCountOfOpenGame() == 1)
        {
            countOfOpenGame = 1;
        }
        else
        {
            countOfOpenGame = ProjectInformation.Instance.GetCountOfOpenGame();
        }

        if (!SwitchPersonge.Instance.FreeModeIsComplate())
        {
            switch (countOfOpenGame)
            {
                case 1:
                    george.IsBadBoy = false;
                    ShowSwitchJeorge(false);
                    break;
                case 2:
                    george.IsBadBoy = true;
                    ShowSwitchJeorge(false);
                    break;
                default:
                    ShowSwitchJeorge(true);
                    break;
            }
        }
        else
        {
            ShowSwitchJeorge(true);
        }

        shop.position = zeroVec;
        AudioControllerBase.SetMusicVolume(0.3f);
        TrolleyController.Instance.Init();
        InitShelves();
        supermarketUtils.CreateList(taskPlaceholderGroup, taskGoodsPlaceholdersList, allGoodsList, shelves, taskGoodsList, goodPrefab, GetItemRate());
        InitGUI();
        InitTaskScene();

        cashier.animator.enabled = true;
    }

    /// <summary>
    /// Before free mode is complete, the round uses maxItemRate. After that, the stored rate drops
    /// 0.1 after a won ticket and rises 0.1 after a lost one, clamped to 0..maxItemRate. With a max
    /// of 0.8, a stored 0.75 and a loss, 0.85 is clamped to 0.8. The result is stored for the next
    /// round.
    /// </summary>
    private float GetItemRate()
    {
        if (SwitchPersonge.Instance.FreeModeIsComplate() == false)
        {
            return maxItemRate;
        }

        bool isWon = OBTAVEL.BufferManager.GetVar(Vars.IsTicketWon, false);
        float itemRate = OBTAVEL.BufferManager.GetVar(Vars.ItemRate, -1f);
        // With nothing stored yet, the difficulty comes from ProjectInformation instead, or
        // maxItemRate when that is below 0.
        if (itemRate != -1)
        {
            itemRate += isWon ? -0.1f : 0.1f;
            itemRate = Mathf.Clamp(itemRate, 0, maxItemRate);
        }
        else
        {
            itemRate = ProjectInformation.Instance.GetGameDifficult() > -1
                ? ProjectInformation.Instance.GetGameDifficult()
                : maxItemRate;
        }

        OBTAVEL.BufferManager.SetVar(Vars.ItemRate, itemRate);

        return itemRate;
    }

    /// <summary>
    /// The timer grows by the frame time. Once it passes the delay, a coin flip above 0.5 makes
    /// batya laugh and otherwise the hippo, and the next delay is a whole number from 6 to 9
    /// seconds.
    /// </summary>
    public void Laughing()
    {
        if (laughingTimer >= nextLaughDelay)
        {
            float rand = UnityEngine.Random.Range(0f, 1f);
            if (rand > 0.5f)
                batya.Laugh();
            else
                hippo.Laugh();

            laughingTimer = 0;
            nextLaughDelay = UnityEngine.Random.Range(6, 10);
        }

        laughingTimer += Time.deltaTime;
    }

    /// <summary>
    /// States not listed here, such as Idle, Paused and GameOver, run no per-frame logic.
    /// </summary>
    public void Update()
    {
        switch (gameState)
        {
            case GameStates.Playing:
                UpdateCameraMovement();
                Laughing();
                george.Process();
                UpdateGameScale();
                break;
            case GameStates.ShowingTask:
                ShowTask();
                break;
            case GameStates.ShowingResult:
                ShowResult();
                break;
            case GameStates.Paying:
                UpdateActiveBill();
                break;
        }
    }

    /// <summary>
    /// Shows George's result list, adding his matches to countObjectOfTask as well.
    /// </summary>
    public void ContinueResult()
    {
        ShowResult(Characters.George, georgeList);
    }

    public void ActiveAllProducts(bool isActive)
    {
        foreach (ShelveController shelve in shelves)
        {
            shelve.ActiveGoodsBc2d(isActive);
        }
    }

    public void ActiveAllAnimator(bool isActive)
    {
        foreach (Animator animator in playersAnimators)
        {
            animator.enabled = isActive;
        }
    }

    public void StartTutorial()
    {
        ActiveAllProducts(false);
        StartCoroutine(Tutorutine());
    }

    /// <summary>
    /// Picks a random good on the second shelf, so at least two shelves must exist, and waits until
    /// the hippo is within 7.5 units of it. Then it pauses and enables only that good's collider.
    /// After each confirmed step it points at the trolley and then at the first animated object,
    /// and it turns everything back on once isTutorial goes false.
    /// </summary>
    IEnumerator Tutorutine()
    {
        ShelveController shelve = shelves[1];
        GoodController tutorialGood = shelve.goodsOnShelve[UnityEngine.Random.Range(0, shelve.goodsOnShelve.Count)];
        yield return new WaitWhile(() => { return Mathf.Abs(hippo.transform.position.x - tutorialGood.transform.position.x) > 7.5f; });

        gameState = GameStates.Paused;
        ActiveAllAnimator(false);

        tutorialGood.Bc2d.enabled = true;
        trolleyTutorial.Show(tutorialGood.transform);

        yield return new WaitWhile(() => { return !trolleyTutorial.isNextStep; });
        gameState = GameStates.Playing;
        ActiveAllAnimator(true);

        yield return new WaitForSeconds(1f);
        gameState = GameStates.Paused;
        ActiveAllAnimator(false);
        trolleyTutorial.Show(TrolleyController.Instance.transform);

        // Resetting the step flag is needed, or the wait below would pass at once using the
        // earlier confirmation.
        trolleyTutorial.isNextStep = false;
        yield return new WaitWhile(() => { return !trolleyTutorial.isNextStep; });

        gameState = GameStates.Paused;
        trolleyTutorial.Hide();

        yield return new WaitForSeconds(0.2f);

        trolleyTutorial.Show(animatedObjects[0].transform);

        yield return new WaitWhile(() => { return isTutorial; });
        ActiveAllProducts(true);
        ActiveAllAnimator(true);
    }

    /// <summary>
    /// Picks a random good from the second shelf and picks again while its name is already on the
    /// list.
    /// </summary>
    void AddTutorialElement()
    {
        ShelveController shelve = shelves[1];
        GoodController tutorialGood = shelve.goodsOnShelve[UnityEngine.Random.Range(0, shelve.goodsOnShelve.Count)];
        foreach (GoodController good in taskGoodsList)
        {
            if (good.name == tutorialGood.name)
            {
                AddTutorialElement();
                return;
            }
        }
    }

    /// <summary>
    /// Fades the UI to opaque over 0.5 s, runs the callback while the screen is covered so scene
    /// swaps stay hidden, then fades back over 0.5 s. A null callback is allowed.
    /// </summary>
    public void Fader(Action callback)
    {
        faderUI.DOFade(1, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            callback?.Invoke();
            faderUI.DOFade(0, 0.5f).SetEase(Ease.Linear);
        });
    }
}
