/*
 * When a renderer on this object becomes visible during Playing or the checkout animation, it
 * hides the small banner through ManagerGoogle, copying the current game state into a public field
 * first.
 */
using OBTAVEL;
using UnityEngine;

public class CheckoutTableVisibility : MonoBehaviour
{
    public GameStates state;
    void OnBecameVisible()
    {
        state = PlaygroundController.Instance.gameState;
        if (state == GameStates.Playing || state == GameStates.CheckOutAnimatoin)
        {
            ManagerGoogle.HideSmallBanner(true);
        }
    }
}
