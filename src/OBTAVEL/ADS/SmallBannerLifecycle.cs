/*
 * Hides the small banner on a fixed set of scenes and otherwise leaves the choice to the base
 * rule; StaticAwake registers one instance with ServiceFade.
 */
using OBTAVEL.ADS.Core;
using System.Collections.Generic;

namespace OBTAVEL.ADS
{
    public class SmallBannerLifecycle : SmallBannerAdLifecycle
    {
        /// <summary>
        /// Holds the enum values as strings, so scenes are matched by name.
        /// </summary>
        private readonly HashSet<string> not_allowed_scenes = new HashSet<string>
        {
            Scenes.MainMenu.ToString(),
            Scenes.PurchaseMeNew.ToString(),
            Scenes.RateMeScene.ToString(),
            Scenes.HomeADSBox.ToString(),
            Scenes.Playground.ToString(),
            Scenes.Carousels.ToString()
        };

        [AwakeStatic(false)]
        public static void StaticAwake()
        {
            // Marks this type's static awake as done before the receiver is registered.
            AwakeStatic.Done(typeof(SmallBannerLifecycle));
            ServiceFade.AddReceiver(new SmallBannerLifecycle());
        }

        protected override bool IsVisibleOnScene(string scene_name)
        {
            if (not_allowed_scenes.Contains(scene_name))
            {
                return false;
            }
            return base.IsVisibleOnScene(scene_name);
        }
    }
}
