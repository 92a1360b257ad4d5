/*
 * Sleepless scene offer whose scene list is an empty set, the same instance on every call.
 */
using System.Collections.Generic;

namespace OBTAVEL.SceneManagement
{
    [InitializeSceneOffer]
    public class SleeplessSceneOffer : SleeplessSceneBaseOffer
    {
        private readonly HashSet<string> slepless_scenes = new HashSet<string>();

        public override HashSet<string> ScenesList()
        {
            return slepless_scenes;
        }
    }
}
