/*
 * Rate-me offer targeting RateMeScene; its scene list holds only Carousels and is the same set on
 * every call.
 */
using OBTAVEL;
using OBTAVEL.SceneManagement;
using System.Collections.Generic;

namespace RateMePlugin
{
    [InitializeSceneOffer]
    public class RateMeOffer : RataMeBaseOffer
    {
        private readonly HashSet<string> rate_me_after_end = new HashSet<string> { Scenes.Carousels.ToString()};

        public override HashSet<string> ScenesList()
        {
            return rate_me_after_end;
        }

        public override string OfferScene()
        {
            return Scenes.RateMeScene.ToString();
        }
    }
}
