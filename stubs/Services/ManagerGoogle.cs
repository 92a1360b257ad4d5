// Stand-in for the ads service: ManagerGoogle (small banner state, Admob switch) and OBTAVEL.ADS.AdPosition.
using OBTAVEL.ADS;
using UnityEngine;

/// <summary>
/// No ads here: the small banner is only a state that is kept and logged.
/// </summary>
public static class ManagerGoogle
{
    /// <summary>
    /// Host/test setting that IsAdmobEnabled answers.
    /// </summary>
    public static bool AdmobEnabled = true;

    public static bool SmallBannerShown { get; private set; }

    public static bool IsAdmobEnabled()
    {
        return AdmobEnabled;
    }

    public static void ShowSmallBanner(bool value)
    {
        SmallBannerShown = true;
        Host.Log("banner show " + value);
    }

    public static void ShowSmallBanner(bool value, AdPosition position)
    {
        SmallBannerShown = true;
        Host.Log("banner show " + value + " " + position);
    }

    public static void HideSmallBanner(bool value)
    {
        SmallBannerShown = false;
        Host.Log("banner hide " + value);
    }
}

namespace OBTAVEL.ADS
{
    public enum AdPosition
    {
        TOP_RIGHT
    }
}
