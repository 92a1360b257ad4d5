/*
 * Menu scene script: starts looping music at 0.7 volume, eases the logo up to y 2.8 over two
 * seconds, and offers buttons to wipe saved prefs or open the carousel scene.
 */
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuController : MonoBehaviour {

	public Transform peppaLogo;

	void Start () {
		AudioControllerBase.PlayMusic("Loop4song", 0.7f, true);

		peppaLogo.transform.DOMoveY(2.8f, 2).SetEase(Ease.OutBack);
	}
	
    public void DeletePrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    public void GoToCarousel()
    {
        SceneLoader.SwitchToScene(Scenes.Carousels);
    }
}
