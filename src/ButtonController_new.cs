/*
 * Turns a press on this button into a scene switch based on its configured type: home loads the
 * main menu, restart loads the playground, and carusel loads the carousels scene.
 */
using OBTAVEL;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonController_new : MonoBehaviour
{
    public ButtonType type;

    public enum ButtonType
    {
        restart,
        home,
        carusel
    }

    public void OnButtonPress()
    {
        switch (type)
        {
            case ButtonType.home:
                SceneLoader.SwitchToScene(Scenes.MainMenu);
                break;
            case ButtonType.restart:
                SceneLoader.SwitchToScene(Scenes.Playground);
                break;
            case ButtonType.carusel:
                SceneLoader.SwitchToScene(Scenes.Carousels);
                break;
            // Any value outside the three enum members falls back to the main menu, the same as
            // home.
            default:
                SceneLoader.SwitchToScene(Scenes.MainMenu);
                break;
        }
    }
}
