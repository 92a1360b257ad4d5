// The MainMenu scene as its scene file would set it up: camera, menu controller and logo, input, the scene,
// link and sprite buttons, the localized play caption and the rate-us window. Placeholder art only.
using System.Collections.Generic;
using DordeTia;
using OBTAVEL.Localization;
using UnityEngine;
using UnityEngine.UI;

public static class MainMenuScene
{
    public static void Build()
    {
        global::Build.Camera(5);

        MenuController menu = global::Build.Add<MenuController>("MenuController");
        // The logo waits above the screen and drops to y 2.8.
        menu.peppaLogo = global::Build.Sprite("Logo", null, 0, 7, 6, 3, false, 5).transform;

        InputManager input = global::Build.Add<InputManager>("InputManager");
        input.touchInputMask = -1;

        // UI buttons (clicked by name).
        Transform canvas = global::Build.UI<RectTransform>("Canvas", null).transform;
        SceneButton("HomeButton_new", canvas, ButtonController_new.ButtonType.home);
        SceneButton("RestartButton_new", canvas, ButtonController_new.ButtonType.restart);
        SceneButton("CaruselButton_new", canvas, ButtonController_new.ButtonType.carusel);
        global::Build.Button("GoToCarouselButton", canvas).onClick.AddListener(menu.GoToCarousel);
        global::Build.Button("DeletePrefsButton", canvas).onClick.AddListener(menu.DeletePrefs);
        Button rateMe = global::Build.Button("ShowRateMeButton", canvas);
        rateMe.onClick.AddListener(rateMe.gameObject.AddComponent<ShowRateMe>().Action);

        // Sprite buttons (touched through InputManager), two rows along the bottom of the screen.
        ButtonController.Button[] types =
        {
            ButtonController.Button.Play, ButtonController.Button.Replay, ButtonController.Button.Menu,
            ButtonController.Button.Restart, ButtonController.Button.Sounds, ButtonController.Button.Music,
            ButtonController.Button.Purchase, ButtonController.Button.Rate, ButtonController.Button.MoreGames,
            ButtonController.Button.Store, ButtonController.Button.WWW, ButtonController.Button.FirePatrol,
            ButtonController.Button.HippoCar, ButtonController.Button.HippoMiniGames, ButtonController.Button.HippoCafe,
            ButtonController.Button.HippoCarnival, ButtonController.Button.ThreePigs,
        };
        for (int i = 0; i < types.Length; i++)
        {
            SpriteButton(types[i], -7.5f + (i % 11) * 1.5f, i < 11 ? -3.2f : -4.4f);
        }

        // The play caption, shown in the current language.
        Text caption = global::Build.Text("PlayCaption", canvas);
        caption.gameObject.AddComponent<LanguageText>().alias = LanguageText.AliasNames.play_btn;

        RateUs();
    }

    private static void SceneButton(string name, Transform canvas, ButtonController_new.ButtonType type)
    {
        Button button = global::Build.Button(name, canvas);
        ButtonController_new controller = button.gameObject.AddComponent<ButtonController_new>();
        controller.type = type;
        button.onClick.AddListener(controller.OnButtonPress);
    }

    private static void SpriteButton(ButtonController.Button type, float x, float y)
    {
        string name = type + "Button";
        SpriteRenderer sr = global::Build.Sprite(name, null, x, y, 1, 1, true, 5);
        ButtonController button = sr.gameObject.AddComponent<ButtonController>();
        button.type = type;
        button.radio = type == ButtonController.Button.Sounds || type == ButtonController.Button.Music;
        // Released, pressed; a radio button also released and pressed while off.
        button.sprites = button.radio
            ? new[] { Host.Sprite(name + "_up"), Host.Sprite(name + "_down"), Host.Sprite(name + "_off_up"), Host.Sprite(name + "_off_down") }
            : new[] { Host.Sprite(name + "_up"), Host.Sprite(name + "_down") };
        sr.sprite = button.sprites[0];
        button.click_sound = global::Build.Clip("click");
    }

    // DordeTia.CK_RateUs, the rate-us prefab that RateMeModule makes the program's one window from
    // (it keeps itself across scenes). The window waits above the screen (its start position) and
    // slides to y 0. Stars, OK and exit are found by Physics.Raycast, so they have 3D box colliders
    // and tags; the stars are named by their index.
    private static void RateUs()
    {
        GameObject prefab = Host.Prefab("RateUs");
        Host.RegisterResource("RateUs", prefab);
        prefab.transform.position = new Vector3(0, 12, -1);
        SpriteRenderer window = prefab.AddComponent<SpriteRenderer>();
        window.sprite = Host.Sprite("RateUs", 8, 6);
        window.sortingOrder = 20;
        CK_RateUs rate = prefab.AddComponent<CK_RateUs>();
        rate.AppPackageNAme = "com.example.supermarket";
        rate.m_isUseDakrPlane = true;
        rate.ShowCount = 0;

        // The dark plane and its blocking collider lie behind the window's buttons.
        rate.msr_Dark = global::Build.Sprite("RateUsDark", window.transform, 0, 0, 17.8f, 10, false, 19);
        rate.msr_Dark.transform.localPosition = new Vector3(0, 0, 0.5f);
        rate.msr_Dark.color = new Color(1, 1, 1, 0);
        rate.m_Block = Box(rate.msr_Dark.gameObject, 17.8f, 10);
        rate.m_Block.enabled = false;

        rate.mt_Label0 = Label("RateUsLabel0", window.transform, 2.2f);
        rate.mt_Label1 = Label("RateUsLabel1", window.transform, 1.4f);
        rate.ml_Ratelang = new List<CK_RateUsLang>
        {
            new CK_RateUsLang { me_Local = CK_Enums.Local.none, RateUsText0 = "RateUsText0", RateUsText1 = "RateUsText1" },
            new CK_RateUsLang { me_Local = CK_Enums.Local.ENG, RateUsText0 = "RateUsText0", RateUsText1 = "RateUsText1" },
        };

        for (int i = 0; i < 5; i++)
        {
            SpriteRenderer star = RateButton(i.ToString(), window.transform, -2 + i, 0, 0.9f, 0.9f, "Rate_Star");
            star.color = new Color(1, 1, 1, 0.5f);
            rate.ml_ListGO.Add(star.gameObject);
        }

        // OK stays dimmed and off until a star is chosen.
        SpriteRenderer ok = RateButton("RateUsOk", window.transform, 0, -1.8f, 2, 0.8f, "Rate_Ok");
        ok.color = new Color(1, 1, 1, 0.5f);
        SpriteRenderer exit = RateButton("RateUsExit", window.transform, 3.5f, 2.5f, 0.8f, 0.8f, "Rate_Exit");
        rate.buttonRate = ok.gameObject;
        rate.ml_buttonList.Add(ok.GetComponent<BoxCollider>());
        rate.ml_buttonList.Add(exit.GetComponent<BoxCollider>());
        rate.ml_buttonList[0].enabled = false;
        rate.ml_buttonList[1].enabled = false;
    }

    private static SpriteRenderer RateButton(string name, Transform window, float x, float y, float w, float h, string tag)
    {
        SpriteRenderer sr = global::Build.Sprite(name, window, x, y, w, h, false, 21);
        sr.transform.localPosition = new Vector3(x, y, -0.1f);
        sr.gameObject.tag = tag;
        Box(sr.gameObject, w, h);
        return sr;
    }

    private static BoxCollider Box(GameObject go, float w, float h)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(w, h, 0.2f);
        return box;
    }

    private static TextMesh Label(string name, Transform window, float y)
    {
        GameObject go = global::Build.Obj(name, window, 0, y);
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<TextMesh>();
    }
}
