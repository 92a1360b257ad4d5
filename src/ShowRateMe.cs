/*
 * Opens the RateMeModule dialogue with three fixed flags.
 */
using UnityEngine;
using RateMePlugin;
public class ShowRateMe : MonoBehaviour
{
    public ShowRateMe() { }
    public void Action()
    {
        RateMeModule.ShowDialogue(true, false, true);
    }
}
