/*
 * Loads a scene by name through Unity's SceneManager, replacing the scenes now open.
 */
using UnityEngine.SceneManagement;

namespace OBTAVEL.SceneManagement
{
    public class SceneLoaderBase
    {
        public static void SwitchToScene(string scene_name)
        {
            SceneManager.LoadScene(scene_name);
        }
    }
}
