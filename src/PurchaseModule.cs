/*
 * Returns false only when ManagerGoogle.IsAdmobEnabled() is true and PlayerPrefs already holds
 * "firstKey"; otherwise returns true.
 */
using UnityEngine;
using OBTAVEL;

public class PurchaseModule : MonoBehaviour
{
    public PurchaseModule() { }

    public bool OfferBuy()
    {
        if (ManagerGoogle.IsAdmobEnabled())
        {
            if (PlayerPrefs.HasKey("firstKey")) return false;
            return true;
        }
        return true;
    }

}
