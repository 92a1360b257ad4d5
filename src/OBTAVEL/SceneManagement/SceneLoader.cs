namespace OBTAVEL
{
    public class SceneLoader : SceneManagement.SceneLoaderBase
    {
    }

    /// <summary>
    /// The scene names the game loads.
    /// </summary>
    public static class Scenes
    {
        public const string MainMenu = "MainMenu";
        public const string Playground = "Playground";
        public const string Carousels = "Carousels";
    }
}
