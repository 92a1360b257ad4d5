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
        /// it shows only when due by the window's rule (counter at ShowCount and not rated), and
        /// when not due quit_if_not_due closes the app.
        /// </summary>
        public static void ShowDialogue(bool force_show, bool quit_if_not_due, bool use_dark_plane)
        {
            if (CK_RateUs.Instance == null)
                Object.Instantiate(Resources.Load<GameObject>(WindowPrefab));

            CK_RateUs window = CK_RateUs.Instance;
            window.m_isUseDakrPlane = use_dark_plane;
            window.Init(CK_Enums.Local.ENG);

            if (force_show || (CK_RateUs.f_GetKey(CK_RateUs.k_Rate) >= window.ShowCount && CK_RateUs.f_GetKey(CK_RateUs.k_RateButton) != 666))
                window.f_ShowRateWin();
            else if (quit_if_not_due)
                Application.Quit();
        }
    }
}
