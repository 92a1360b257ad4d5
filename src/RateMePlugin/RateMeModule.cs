using DordeTia;
using UnityEngine;

namespace RateMePlugin
{
    /// <summary>
    /// Opens the program's one rate-us window, CK_RateUs. The window is made from the "RateUs"
    /// prefab the first time unless a scene already holds one; it keeps itself across scenes.
    /// </summary>
    public static class RateMeModule
    {
        private const string WindowPrefab = "RateUs";

        /// <summary>
        /// Each call counts a showing (CK_RateUs.Init). force_show shows the window now; otherwise
        /// the window's own rule (f_ShowAtempt) shows it when due and else closes the app.
        /// </summary>
        public static void ShowDialogue(bool force_show, bool quit_if_not_due, bool use_dark_plane)
        {
            if (CK_RateUs.Instance == null)
                Object.Instantiate(Resources.Load<GameObject>(WindowPrefab));

            CK_RateUs window = CK_RateUs.Instance;
            window.m_isUseDakrPlane = use_dark_plane;
            window.Init(CK_Enums.Local.ENG);

            if (force_show)
                window.f_ShowRateWin();
            else
                window.f_ShowAtempt();
        }
    }
}
