/*
 * Cashier character whose Beep plays the checkout sound, adds 3 to 9 to the shared playground
 * price, and shows the new total on the price screen.
 */
using OBTAVEL;

namespace Supermarket
{
    public class Cashier : Character
    {
        public void Beep()
        {
            AudioController.PlaySound("CheckoutBeep", StreamGroup.FX, 1, false);
            PlaygroundController.Instance.price += UnityEngine.Random.Range(3, 10);
            PlaygroundController.Instance.ScreenPriceMesh.text = PlaygroundController.Instance.price.ToString();

        }

    }
}
