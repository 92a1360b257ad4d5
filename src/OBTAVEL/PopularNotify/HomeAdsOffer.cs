/*
 * Scene offer whose target scene is HomeADSBox and whose scene list holds only HomeADSBox, with an
 * interval of float.MaxValue for every scene.
 */
using OBTAVEL.SceneManagement;
using System.Collections.Generic;

namespace OBTAVEL.PopularNotify
{
    [InitializeSceneOffer]
    public class HomeAdsOffer : HomeAdsBaseOffer
    {
        private readonly HashSet<string> home_ads_after_end = new HashSet<string> { Scenes.HomeADSBox };

        /// <summary>
        /// The parameterless constructor starts unforced.
        /// </summary>
        public HomeAdsOffer() : base(false) { }

        public HomeAdsOffer(bool is_force_show) : base(is_force_show) { }

        public override HashSet<string> ScenesList()
        {
            return home_ads_after_end;
        }

        public override string OfferScene()
        {
            return Scenes.HomeADSBox.ToString();
        }

        public override float Interval(string current_scene)
        {
            return float.MaxValue;
        }

        /// <summary>
        /// If SceneLoaderBase already holds an offer of this type, its is_force_show is set;
        /// otherwise a new forced offer is added, so this call adds at most one.
        /// </summary>
        public static void ForceShowNextScene()
        {
            HomeAdsOffer foundOffer = SceneLoaderBase.FindOffer<HomeAdsOffer>();
            if (foundOffer == null)
            {
                SceneLoaderBase.AddOffer(new HomeAdsOffer(true));
            }
            else
            {
                foundOffer.is_force_show = true;
            }
        }
    }
}
