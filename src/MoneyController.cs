/*
 * A draggable coin or bill that makes itself PlaygroundController's active bill when pressed,
 * raises its draw order while held, and treats a release within 0.2 s as a tap. Values 5 and 10
 * count as bills, with their own sound and a lower resting order than coins.
 */
using UnityEngine;
using DG.Tweening;
using OBTAVEL;



public class MoneyController : InputBase
{
    public int value = 0;
    public Transform origin;
    public SpriteRenderer spriteRenderer { get; private set; }
    public BoxCollider2D Bc2d { get; private set; }
    /// <summary>
    /// Static, so one press timestamp is shared by all money objects, and every Awake resets it to
    /// 1.
    /// </summary>
    private static float delayTime;

    void Awake()
    {
        Bc2d = GetComponent<BoxCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        delayTime = 1f;
    }

    public override bool OnTouchDown(Vector2 point)
    {
        PlaygroundController.Instance.activeBill = this;
        spriteRenderer.sortingOrder = 6;
        if (value == 5 || value == 10)
        {
            // Range with int arguments excludes the upper bound, so clip 1, 2 or 3 is picked.
            AudioController.PlaySound("BillCount_" + Random.Range(1, 4), StreamGroup.FX, 1, false);
        }
        else
        {
            AudioController.PlaySound("CoinDrop_" + Random.Range(1, 4), StreamGroup.FX, 1, false);
        }

        PlaygroundController.Instance.isBillCaptured = true;

        delayTime = Time.time + 0.2f;
        return true;
    }

    public override bool OnTouchUp(Vector2 point)
    {
        spriteRenderer.sortingOrder = (value == 5 || value == 10) ? 4 : 5;
        // For a press at 3.0 s the deadline is 3.2 s, so a release at 3.1 s counts as a tap.
        if (delayTime > Time.time)
        {
            PlaygroundController.Instance.TapBillActive(this);
        }
        return true;
    }


    public void moveBack()
    {
        // Stops any tween running on this transform first, so two moves never run on it at once.
        transform.DOKill(false);
        transform.DOMove(origin.position, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            spriteRenderer.sortingOrder = (value == 5 || value == 10) ? 4 : 5;
        });
    }
    void ResetSortingOrder()
    {

        spriteRenderer.sortingOrder = 4;
    }
}
