/*
 * Full-screen click catcher that raises the static OnClick event, ignoring clicks for half a
 * second after each enable.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomeCanvasBlocker : MonoBehaviour, IPointerClickHandler
{
    public static Action OnClick;

    private bool isActionAllow;
    private Tween allowAction;
    void Action()
    {
        if (OnClick != null) OnClick();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isActionAllow) Action();
    }

    public void OnEnable()
    {
        // The last argument ignores time scale, so the delay also passes while the game is paused.
        allowAction = DOVirtual.DelayedCall(0.5f, () =>
        {
            isActionAllow = true;
        }, true);
    }

    void OnDisable()
    {
        allowAction.Kill();
        isActionAllow = false;
    }
}
