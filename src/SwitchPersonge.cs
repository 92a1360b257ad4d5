/*
 * Runs a two-button character choice dialogue with an in-app purchase offer for one of the
 * choices. Init plays two voice clips and arms a 15-second timer that sets IsBadBoy and closes the
 * dialogue if the game is not yet in Playing. Switch cancels that timer, hides the other buttons
 * and slides the chosen one to world x = 0. It then either plays the button's click animation or,
 * when ShowPurchase holds, shows buy and back buttons. Buy starts the purchase: a success event
 * for djy_product animates the stored selectButton, while failure or Back sets IsBadBoy and closes
 * at once. ChoiceIsMade shrinks the dialogue, and CloseDialogue then moves the game to the
 * ShowingTask state.
 */
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.IAP;
using UnityEngine;

public class SwitchPersonge : MonoBehaviour
{
    public GeorgeButton[] personageButtons;
    private GeorgeButton selectB;
    private GeorgeButton selectButton;
    private Vector2 oldPosition;

    public GameObject blocker;
    private Tween autoPlay;
    public GameObject buyBtn;
    public GameObject backBtn;
    /// <summary>
    /// OnFirsGameComplete writes this PlayerPrefs key; only its presence is checked, never its
    /// value.
    /// </summary>
    private string ppKey = "firstFreeMode";
    private Products djy_product = Products.SKU_GEORGE_HELPER;

    #region Singleton

    /// <summary>
    /// Awake overwrites this with the scene component. The getter only creates a bare GameObject
    /// when none exists, and that instance has no inspector references assigned.
    /// </summary>
    private static SwitchPersonge instance = null;

    public static SwitchPersonge Instance
    {
        get
        {
            if (instance == null)
            {
                var o = new GameObject();
                o.name = "SwitchPersonge";
                instance = o.AddComponent<SwitchPersonge>();
            }
            return instance;
        }
    }

    #endregion

    public bool FreeModeIsComplate()
    {
        return PlayerPrefs.HasKey(ppKey);
    }

    /// <summary>
    /// True only when djy_product is not purchased and ppKey exists, so the offer appears after the
    /// first game is complete and before any purchase.
    /// </summary>
    private bool ShowPurchase()
    {
        if (!BillingManager.IsProductPurchased(djy_product))
        {
            if (PlayerPrefs.HasKey(ppKey))
                return true;
            else
                return false;
        }
        return false;
    }

    public void Init()
    {
        buyBtn.SetActive(false);
        backBtn.SetActive(false);
        AudioController.Release(StreamGroup.VOICE);
        string[] arr = {"mp_add_1", "mp_add_2"};
        AudioController.PlaySound(arr, StreamGroup.VOICE, 0, 1);
        
        // Kept in autoPlay so Switch can cancel it; when it fires outside Playing, IsBadBoy is set
        // and the dialogue closes after a 1-second delay.
        autoPlay = DOVirtual.DelayedCall(15, () =>
        {
            if (PlaygroundController.Instance.gameState != GameStates.Playing)
            {
                PlaygroundController.Instance.george.IsBadBoy = true;
                ChoiceIsMade(1);
            }
        });
    }

    public void ActiveAnimation(bool active)
    {
        personageButtons[0].gameObject.SetActive(active);
        personageButtons[1].gameObject.SetActive(active);
    }

    public void Switch(GeorgeButton selectBtn)
    {
        // Needs Init to have run first, since autoPlay is only assigned there.
        autoPlay.Kill();
        selectButton = selectBtn;
        blocker.SetActive(true);
        for (int i = 0; i < personageButtons.Length; i++)
        {
            if (personageButtons[i] != selectBtn)
            {
                personageButtons[i].gameObject.SetActive(false);
            }
            else
            {
                selectB = personageButtons[i];
                oldPosition = personageButtons[i].transform.position;
            }
        }
        // A badGeorge button always animates at once; the other plays only when it is purchased or
        // the first game is not yet complete.
        if (selectBtn.badGeorge)
        {
            selectBtn.ClickAnimation(this);
        }
        else
        {
            if (ShowPurchase())
            {
                AudioController.Release(StreamGroup.VOICE);
                AudioController.PlaySound("buy_full_male", StreamGroup.VOICE);
                buyBtn.SetActive(true);
                backBtn.SetActive(true);
            }
            else
            {
                selectBtn.ClickAnimation(this);
            }
        }
        // Runs in both branches, so the chosen button moves to the centre even while the purchase
        // offer is shown.
        selectBtn.transform.DOMoveX(0, .5f);
    }

    public void Back()
    {
        buyBtn.SetActive(false);
        backBtn.SetActive(false);
        // Declining the purchase falls back to IsBadBoy and closes with no delay.
        PlaygroundController.Instance.george.IsBadBoy = true;
        Instance.ChoiceIsMade(0);
    }

    public void ChoiceIsMade(float delay = 1)
    {
        // The blocker is released immediately, while the scale-out waits for the delay;
        // CloseDialogue runs when the 0.2 s tween ends.
        transform.DOScale(Vector2.zero, 0.2f).SetDelay(delay).OnComplete(() => CloseDialogue());
        blocker.SetActive(false);
    }

    public void CloseDialogue()
    {
        transform.localScale = Vector3.zero;
        AudioController.Release();
        // Releases every audio stream and moves the game on to showing the task.
        PlaygroundController.Instance.gameState = GameStates.ShowingTask;
        ActiveAnimation(false);
        blocker.SetActive(false);
    }

    public void Buy()
    {
        backBtn.SetActive(false);
        buyBtn.SetActive(false);
        BillingManager.Purchase(Products.SKU_GEORGE_HELPER);
    }

    private void OnFirsGameComplete()
    {
        PlayerPrefs.SetInt(ppKey, 1);
    }

    public void OnEnable()
    {
        // Each subscription here is undone in OnDisable, so these handlers do not fire while the
        // dialogue is disabled.
        ConfirmButtons.Back += Back;
        PlaygroundController.OnFirsGameComplete += OnFirsGameComplete;
        BillingManagerBase.OnPurchaseSucceded += OnPurchaseSucceded;
        BillingManagerBase.OnPurchaseFailure += OnPurchaseFailure;
    }

    private void OnPurchaseSucceded(ProductProperties prop)
    {
        // Compares against the enum name of djy_product; a success event before any Switch call
        // finds selectButton null and does nothing.
        if (prop.product.Equals(djy_product.ToString()) && selectButton != null)
            selectButton.ClickAnimation(this);

    }

    private void OnPurchaseFailure()
    {
        Back();
    }

    public void OnDisable()
    {
        ConfirmButtons.Back -= Back;
        PlaygroundController.OnFirsGameComplete -= OnFirsGameComplete;
        BillingManagerBase.OnPurchaseSucceded -= OnPurchaseSucceded;
        BillingManagerBase.OnPurchaseFailure -= OnPurchaseFailure;
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // All buttons start visible; Switch and ActiveAnimation hide them later.
        for (int i = 0; i < personageButtons.Length; i++)
        {
            personageButtons[i].gameObject.SetActive(true);
        }
    }
}
