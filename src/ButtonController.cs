/*
 * A sprite-based touch button that swaps its sprite on press and release, and runs an action
 * chosen by its Button type when a touch is released inside its collider. Touch events arrive
 * through the InputBase overrides. OnTouchDown takes input focus and shows the pressed sprite,
 * OnTouchMove switches between pressed and released sprites as the finger leaves or returns, and
 * OnTouchUp drops focus and calls OnButtonPress only if the release point is still inside.
 * OnButtonPress plays the click sound, then switches on type to scene changes, audio muting,
 * game-speed steps, store pages or a purchase. Radio buttons keep an on/off state in is_enabled
 * that picks between two sprite pairs.
 */
using UnityEngine;
using OBTAVEL;

public class ButtonController : InputBase 
{
	
	/// <summary>
	/// Set per instance through type, and mapped to handlers in OnButtonPress; values with no case
	/// there, such as Pause and Resume, only play the click sound.
	/// </summary>
	public enum Button 
	{
		Sounds = 0,
		Music = 1,
		Play = 2,
		Settings = 3,
		Pause = 4,
		Resume = 5,
		Menu = 6,
		Restart = 7,
		Purchase = 8,
		Rate = 9,
		SpeedUp = 10,
		SpeedDown = 11,
		CloseTrolleyUI = 12,
		GoToCheckOut = 13,
		MoreGames = 14,
		ChooseLanguage = 15,
		Flag = 16,
		Store = 17,
		FirePatrol = 18,
		HippoCar = 19,
		HippoMiniGames = 20,
		HippoCafe = 21,
		HippoCarnival = 22,
		ThreePigs = 23,
        Replay = 24,
        WWW = 25,
	};
	public Button type;
	/// <summary>
	/// Read by ButtonUp and ButtonDown: 0 released and 1 pressed, plus 2 released-off and 3
	/// pressed-off for radio buttons, so a radio button needs four entries and a plain one two.
	/// </summary>
	public Sprite[] sprites;
	public bool radio;
	public AudioClip click_sound;
	private SpriteRenderer button_renderer;
    /// <summary>
    /// Only changes the sprites when radio is set; for Sounds and Music, Init overwrites it from
    /// the current mute state.
    /// </summary>
    public bool is_enabled = true;

	public ButtonController()
	{
		
	}

    /// <summary>
    /// Cached here, before Start, so that Init's ButtonUp can already set a sprite; without a
    /// SpriteRenderer every sprite update is skipped.
    /// </summary>
    private void Awake()
    {
        button_renderer = gameObject.GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Syncs Sounds and Music buttons with AudioController: if FX is muted, is_enabled becomes
    /// false and a radio button shows sprites[2]. Public so the state can be refreshed after muting
    /// changes elsewhere.
    /// </summary>
    public void Init()
    {
        if (type == Button.Sounds || type == Button.Music)
        {
            is_enabled = !AudioController.IsMuted(type == Button.Sounds ? StreamGroup.FX : StreamGroup.MUSIC);
        }
        ButtonUp();
    }

    /// <summary>
    /// Sets the state and redraws the released sprite at once.
    /// </summary>
    public void SetButtonState(bool enable)
    {
        is_enabled = enable;
        ButtonUp();
    }

    /// <summary>
    /// Unlike SetButtonState this does not redraw, so callers follow it with ButtonUp.
    /// </summary>
    private void SwitchRadio(bool enable)
    {
        is_enabled = enable;
    }

    /// <summary>
    /// Toggles by inverting the current FX mute state, then sets VOICE to the same value, so voice
    /// always follows FX whatever its own previous state. is_enabled true means sound is on.
    /// </summary>
    public void SoundsButton()
    {
        bool mute = !AudioController.IsMuted(StreamGroup.FX);
        AudioController.Mute(StreamGroup.FX, mute);
        AudioController.Mute(StreamGroup.VOICE, mute);
        SwitchRadio(!mute);
        ButtonUp();
    }

    public void ReplayButton()
    {
        PlayButton();
    }

    /// <summary>
    /// Same toggle as SoundsButton, but only for the MUSIC group.
    /// </summary>
    public void MusicButton()
    {
        bool mute = !AudioController.IsMuted(StreamGroup.MUSIC);
        AudioController.Mute(StreamGroup.MUSIC, mute);
        SwitchRadio(!mute);
        ButtonUp();
    }

	public void MoreGamesButton()
	{
		Application.OpenURL ("market://search?q=pub:Example+Studio");      
	}
	public void PlayButton()
	{
		SceneLoader.SwitchToScene(Scenes.Playground);
	}
	
	/// <summary>
	/// ToggleUI is only called while the trolley UI is open, because on a closed UI it would open
	/// it instead; the flag and the hidden button are set before checkout starts.
	/// </summary>
	public void GoToCheckOutButton()
	{
        PlaygroundController.Instance.isCheckOutButtonPressed = true;
		PlaygroundController.Instance.GoToCheckOutbutton.gameObject.SetActive(false);
		if(TrolleyController.Instance.IsUiOpened)
		{
			TrolleyController.Instance.ToggleUI();
		}
		PlaygroundController.Instance.GoToCheckOut();
	}
	
	/// <summary>
	/// The check runs before the step, so 8 becomes 9 and 9 stays 9.
	/// </summary>
	public void SpeedUpButton()
	{
		if(PlaygroundController.Instance.gameSpeed<=8)
		{
			PlaygroundController.Instance.gameSpeed+=1;
		}
	}
	
	/// <summary>
	/// Mirrors SpeedUpButton: 2 becomes 1 and 1 stays 1, keeping the speed in 1..9 if it starts
	/// there.
	/// </summary>
	public void SpeedDownButton()
	{
		if(PlaygroundController.Instance.gameSpeed>=2)
		{
			PlaygroundController.Instance.gameSpeed-=1;
		}
	}
	
	public void RateButton()
	{
		Application.OpenURL("market://details?id=com.example.supermarket");

	}

	public void SettingsButton()
	{
	}

	public void MenuButton()
	{
		SceneLoader.SwitchToScene(Scenes.MainMenu);
	}

	public void RestartButton()
	{
		SceneLoader.SwitchToScene(Scenes.Playground);
	}

	public void PurchaseButton()
	{
		OBTAVEL.IAP.BillingManager.Purchase(Products.SKU_GEORGE_HELPER);
	}

	/// <summary>
	/// This and the store-page handlers below open a store page and log an analytics event under
	/// the "MoreGames" category; MoreGamesButton and RateButton log nothing.
	/// </summary>
	public void StoreButton()
	{
		Application.OpenURL ("market://details?id=com.example.babyshop");       
		OBTAVEL.AnalyticsLog.GoogleAnalytics.LogEvent ("OpenURL: com.example.babyshop", "MoreGames", string.Empty);
	}

    public void FirePatrol()
    {
        Application.OpenURL ("market://details?id=com.example.firepatrol");     
        OBTAVEL.AnalyticsLog.GoogleAnalytics.LogEvent ("OpenURL: com.example.firepatrol", "MoreGames", string.Empty);

	}

    public void HippoCar()
    {
        Application.OpenURL ("market://details?id=com.example.incar");   
        OBTAVEL.AnalyticsLog.GoogleAnalytics.LogEvent ("OpenURL: com.example.incar", "MoreGames", string.Empty);

	}

    public void HippoMinigames()
    {
        Application.OpenURL ("market://details?id=com.example.minigames");     
        OBTAVEL.AnalyticsLog.GoogleAnalytics.LogEvent ("OpenURL: com.example.minigames", "MoreGames", string.Empty);

	}

    public void HippoCafe()
    {
        Application.OpenURL ("market://details?id=com.example.kidscafe");   
        OBTAVEL.AnalyticsLog.GoogleAnalytics.LogEvent ("OpenURL: com.example.kidscafe", "MoreGames", string.Empty);

	}

    public void HippoCarnival()
    {
        Application.OpenURL ("market://details?id=com.example.kidscarnival");   
        OBTAVEL.AnalyticsLog.GoogleAnalytics.LogEvent ("OpenURL: com.example.kidscarnival", "MoreGames", string.Empty);
	}
    
    public void SkateButton()
    {
        Application.OpenURL ("market://details?id=com.example.skate");    
        OBTAVEL.AnalyticsLog.GoogleAnalytics.LogEvent ("OpenURL: com.example.skate", "MoreGames", string.Empty);

	}

	public void GoodNightButton()
	{
		Application.OpenURL ("market://details?id=com.example.goodnight");      
		OBTAVEL.AnalyticsLog.GoogleAnalytics.LogEvent ("OpenURL: com.example.goodnight", "MoreGames", string.Empty);

	}
    public void FishingButton()
	{
		Application.OpenURL ("market://details?id=com.example.fishing");   

		OBTAVEL.AnalyticsLog.GoogleAnalytics.LogEvent ("OpenURL: com.example.fishing", "MoreGames", string.Empty);
	}

    public void MinigamesButton()
	{
		Application.OpenURL ("market://details?id=com.example.minigames");   

		OBTAVEL.AnalyticsLog.GoogleAnalytics.LogEvent ("OpenURL: com.example.minigames", "MoreGames", string.Empty);
	}

    public void AirportButton()
	{
		Application.OpenURL ("market://details?id=com.example.airport2");   
		OBTAVEL.AnalyticsLog.GoogleAnalytics.LogEvent ("OpenURL: com.example.airport2", "MoreGames", string.Empty);
	}
    public void ThreePigsButton()
	{
		Application.OpenURL ("market://details?id=com.example.threepigs");     
		OBTAVEL.AnalyticsLog.GoogleAnalytics.LogEvent ("OpenURL: com.example.threepigs", "MoreGames", string.Empty);
	}
    
	/// <summary>
	/// The click sound is requested first for every type, even those with no action, and before the
	/// Sounds toggle changes FX muting; a missing clip only prints a warning.
	/// </summary>
	public void OnButtonPress()
	{
        if (click_sound != null)
		{
			AudioController.PlaySound(click_sound,StreamGroup.FX,1,false);
		}
		else
		{
			print("WARNING: Click sound is not attached to button '"+gameObject.name+"'");
		}

		switch (type)
		{
			case Button.Sounds : 
				SoundsButton();
				break;
			case Button.Music : 
				MusicButton();
				break;
			case Button.Play :
				PlayButton();
				break;
			case Button.Settings :
				SettingsButton();
				break;
			case Button.Menu :
				MenuButton();
				break;
			case Button.Restart :
				RestartButton();
				break;
			case Button.Purchase :
				PurchaseButton();
				break;
			case Button.CloseTrolleyUI :
				CloseTrolleyUIButton();
				break;
			case Button.Rate :
				RateButton();
				break;
			case Button.SpeedUp :
				SpeedUpButton();
				break;
			case Button.SpeedDown :
				SpeedDownButton();
				break;
			case Button.GoToCheckOut :
				GoToCheckOutButton();
				break;
			case Button.MoreGames :
				MoreGamesButton();
				break;
            case Button.Flag :
                //Not used atm
				break;
            case Button.Store :
                StoreButton ();
                break;
            case Button.FirePatrol :
                FirePatrol ();
                break;
            case Button.HippoCar :
                HippoCar ();
                break;
            case Button.HippoMiniGames :
                HippoMinigames ();
                break;
            case Button.HippoCafe :
                HippoCafe ();
                break;
            case Button.HippoCarnival :
                HippoCarnival ();
                break;
            case Button.ThreePigs :
                ThreePigsButton ();
                break;
            case Button.Replay :
                ReplayButton ();
                break;
            case Button.WWW:
                OpenWWW ();
                break;
		}
		
	}

    public void OpenWWW()
    {
        Application.OpenURL ("http://www.studio.example/");
    }
	
	/// <summary>
	/// Pressed sprite: index 1 for a plain button or an enabled radio button, 3 for a disabled
	/// radio button.
	/// </summary>
	public void ButtonDown()
	{
		if(button_renderer)
		{
            if (radio)
            {
                button_renderer.sprite = (is_enabled) ? sprites[1] : sprites[3];
            }
            else
            {
                button_renderer.sprite = sprites[1];
            }
		}
    }

    public void CloseTrolleyUIButton()
    {
        TrolleyController.Instance.ToggleUI();
    }
	
	/// <summary>
	/// Released sprite: index 0, or 2 for a disabled radio button; called after each state change
	/// to redraw.
	/// </summary>
	public void ButtonUp()
	{
		if (button_renderer) 
        {
            if (radio)
            {
                button_renderer.sprite = (is_enabled) ? sprites[0] : sprites[2];
            }
            else
            {
                button_renderer.sprite = sprites[0];
            }
        }
	}
	
	/// <summary>
	/// Taking focus here is what lets the later move and up events act on this button.
	/// </summary>
	public override bool OnTouchDown(Vector2 point)
	{
		focus = true;
		InputManager.Instance.SetFocus(GetComponent<InputBase>());
		ButtonDown();
		return true;
	}
	
	/// <summary>
	/// Only acts if the touch started on this button. Focus and sprite are reset before the hit
	/// test, so the released sprite shows even when the finger lifts outside; the action fires only
	/// if the release point overlaps the Collider2D, so dragging off cancels the press.
	/// </summary>
	public override bool OnTouchUp(Vector2 point)
	{
		if (focus) 
		{
			focus = false;
			InputManager.Instance.RemoveFocus(GetComponent<InputBase>());
			ButtonUp();
			
			if(gameObject.GetComponent<Collider2D>().OverlapPoint(point))
			{
				OnButtonPress();
			}
		}
		return true;
	}
	
	/// <summary>
	/// Gives drag-off feedback while focused without changing focus, so returning over the button
	/// re-arms the press.
	/// </summary>
	public override bool OnTouchMove(Vector2 point)
	{
		if (focus) 
		{
			if (gameObject.GetComponent<Collider2D>().OverlapPoint(point)) 
			{
				ButtonDown();
			} 
			else 
			{
				ButtonUp();
			}
		}
		return true;
	}
	
	/// <summary>
	/// Clearing focus here means a later OnTouchUp does nothing and the action is not run.
	/// </summary>
	public override bool OnTouchExit(Vector2 point)
	{
		focus = false;
		ButtonUp();
		return true;
	}
	
}
