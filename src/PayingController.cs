/*
 * Runs the checkout sequence over the shared PlaygroundController state.
 * InitCheckoutAnimationScene hides the shopping UI, disables colliders and sends each trolley good
 * along the conveyor into the bags, one second apart. When the last one lands, the cashier stops
 * pressing, and a second later InitPayingScene re-enables the money, sets Idle and fades into
 * GoToCheckOut. That method swaps to the paying game, fills the paid and price texts and raises
 * the money panel before the voice prompt.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using OBTAVEL;

public class PayingController : MonoBehaviour
{

    public static PayingController Instance;

    public SpriteRenderer payingPayedAndPriceBG;
    public TextMesh payingGUIPayedMesh;
    public TextMesh payingGUIPriceMesh;
    public TextMesh payingSignMesh;
    public GameObject MoneyGUI;
    public Animator ConvayerLane;
    public Transform bagsTransform;
    /// <summary>
    /// Every coin and bill the player can pay with; their colliders are switched back on before
    /// paying.
    /// </summary>
    public List<MoneyController> allMoney;




    void Awake()
    {
        Instance = this;
    }



    void ButtonPress()
    {
        PlaygroundController.Instance.cashier.animator.SetTrigger("Check");
    }

    void InitPayingScene()
    {
        foreach (MoneyController money in allMoney)
        {
            money.GetComponent<Collider2D>().enabled = true;
        }
        PlaygroundController.Instance.gameState = GameStates.Idle;
        // The fade helper receives GoToCheckOut as its callback, one second after the state turns
        // Idle.
        DOVirtual.DelayedCall(1, () =>PlaygroundController.Instance.Fader(delegate { GoToCheckOut(); }));
    }

    void GoToCheckOut()
    {
        PlaygroundController.Instance.ShoppingGame.SetActive(false);
        PlaygroundController.Instance.GoToCheckOutbutton.gameObject.SetActive(false);

        payingPayedAndPriceBG.color = Color.yellow;
        // Paid starts at zero against the full price, with the sign set to "<".
        payingGUIPayedMesh.text = "0";
        payingGUIPriceMesh.text = PlaygroundController.Instance.price.ToString();
        payingSignMesh.text = "<";

        // The trolley and belt stay inert while paying.
        TrolleyController.Instance.Bc2d.enabled = false;
        ConvayerLane.enabled = false;


        PlaygroundController.Instance.isCheckOutButtonPressed = true;
        PlaygroundController.Instance.gameState = GameStates.Paying;
        PlaygroundController.Instance.PayingGame.SetActive(true);
        PlaygroundController.Instance.pauseCanvas.gameObject.SetActive(false);

        // Rises 3.5 units in half a second with a slight overshoot; the voice prompt waits until
        // the move has finished.
        MoneyGUI.transform.DOMoveY(MoneyGUI.transform.position.y + 3.5f, 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
            AudioController.PlaySound("Please pay the money", StreamGroup.VOICE);
        });

        PlaygroundController.Instance.cashier.animator.enabled = true;
    }
    public void InitCheckoutAnimationScene()
    {
        PlaygroundController.Instance.HideGoToChekOutButton();
        // Money is put back at its origin before the belt starts.
        Release();
        PlaygroundController.Instance.HideGUI();
        ConvayerLane.enabled = true;
        TrolleyController.Instance.Bc2d.enabled = false;
        PlaygroundController.Instance.isCheckOutButtonAppeared = true;

        foreach (GoodController good in PlaygroundController.Instance.animatedObjects)
        {
            if(good != null)
                good.Bc2d.enabled = false;
        }
        PlaygroundController.Instance.ActiveAllProducts(false);
        PlaygroundController.Instance.batya.Stand();
        PlaygroundController.Instance.hippo.Stand();
        TrolleyController.Instance.animator.enabled = false;

        PlaygroundController.Instance.taskGUI.DOMoveY(10,0.3f);

        // Start offset for the first good; each next good starts one second later (0.5, 1.5, 2.5 s
        // and so on), which spaces them along the belt.
        float delayTime_ = 0.5f;
        // With an empty trolley the result is shown at once and the cashier's button and the belt
        // below are skipped, so InitPayingScene is never reached.
        if (TrolleyController.Instance.goodsInTrolley.Count == 0)
        {
            PlaygroundController.Instance.gameState = GameStates.ShowingResult;
            PlaygroundController.Instance.InitResult();
            return;
        }
               // Shared by every good's callbacks; it counts the goods that have reached the bag
               // drop.
               var count = 0;
        PlaygroundController.Instance.cashier.animator.SetBool("ButtonPress",true);
        foreach (GoodController good in TrolleyController.Instance.goodsInTrolley)
        {
            // Moving to the belt's z keeps each good at the conveyor's depth.
            good.transform.position = new Vector3(good.transform.position.x, good.transform.position.y, ConvayerLane.transform.position.z);
            good.transform.DORotate(Vector3.zero, 1.0f).SetDelay(delayTime_).OnComplete(delegate {
                good.spriteRenderer.sortingLayerName = SortingLayerChanger.sortingLayerDic[SortingLayer.BACK];
            });
            good.transform.DOMoveX(ConvayerLane.transform.position.x - 3, 1.0f).SetDelay(delayTime_);
            // Lifts the good above this controller, then presses the cashier's button, drops it
            // onto the belt at 30% of its sprite height, slides it 7 units in 1.8 s, and drops it
            // into the bags in two 0.25 s steps.
            good.transform.DOMoveY(transform.position.y + 2, 0.5f).SetDelay(delayTime_).OnComplete(delegate {
                ButtonPress();
                good.transform.DOMoveY(ConvayerLane.transform.position.y + good.spriteRenderer.sprite.bounds.size.y * 0.3f, 0.5f).SetEase(Ease.InBack).OnComplete(delegate {
                    good.transform.DOMoveX(good.transform.position.x + 7, 1.8f).SetEase(Ease.Linear).OnComplete(delegate {
                        good.transform.DOMoveX(bagsTransform.transform.position.x, 0.5f);
                        good.transform.DOMoveY(bagsTransform.transform.position.y + 4, 0.25f).SetEase(Ease.InBack).OnComplete(delegate {
                            good.transform.DOMoveY(bagsTransform.transform.position.y, 0.25f).SetEase(Ease.InBack);
                            // Compared against the live trolley count: with three goods, the third
                            // landing brings the count to 3 and ends the sequence.
                            if (++count == TrolleyController.Instance.goodsInTrolley.Count)
                            {
                                PlaygroundController.Instance.cashier.animator.SetBool("ButtonPress", false);
                                DOVirtual.DelayedCall(1, delegate { InitPayingScene(); });
                            }
                        });
                    });
                });
            });
            delayTime_ += 1;
        }
    }

    public void Release() {
        foreach (MoneyController money in allMoney)
        {
            money.transform.position = money.origin.position;
        } 
    }
}
