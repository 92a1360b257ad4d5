/*
 * Interstitial offer whose scene list is the same fixed set on every call: None, MainMenu,
 * RateMeScene, PurchaseMeNew and HomeADSBox.
 */
using OBTAVEL.ADS.Core;
using System.Collections.Generic;

namespace OBTAVEL.SceneManagement
{
    [InitializeSceneOffer]
    public class InterstitialAdsOffer : InterstitialAdsBaseOffer
    {
        private readonly HashSet<string> not_allowed_interstitial = new HashSet<string>
                    { Scenes.None, Scenes.MainMenu, Scenes.RateMeScene, Scenes.PurchaseMeNew, Scenes.HomeADSBox };

        public override HashSet<string> ScenesList()
        {
            return not_allowed_interstitial;
        }
    }
}
