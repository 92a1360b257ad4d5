/*
 * Runs a ride-selection park scene: an opening cutscene walks three characters in while the camera
 * pulls back, then a loop flips and voices them until a ride button is tapped. Selecting a ride
 * zooms in, swaps to that ride under a black fade and hands per-frame work and taps to it. Ticket
 * events from the ride count down a shared ticketCounter; once it runs out, an outro walks the
 * characters back along the entry route and opens the final dialogue. The static TapAllow flag
 * gates all input and is turned off during fades and transitions.
 */
using System.Collections;
using System.Collections.Generic;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using OBTAVEL.ADS;

namespace Carusel
{

    public class ParkController : MonoBehaviour
	{

		/// <summary>
		/// Set in Awake, so the most recently awakened instance is the one other code reaches.
		/// </summary>
		public static ParkController Instance;

		[Header("UI")]
		[SerializeField] private Image fader;
		[SerializeField] private Image[] ticekts;
		[SerializeField] private GameObject btnSpot;
		[SerializeField] private Button backBtn;
		[SerializeField] private GameObject[] UITicekt;
		[SerializeField] private FinalDialogue finalPanel;
		[SerializeField] private BuyStar buyBtn;
		[SerializeField] private SelectCarouselButton[] playBtns;

		[Header("Game")]
		[SerializeField] private Character hippo;
		[SerializeField] private Character george;
		[SerializeField] private Character father;
		[SerializeField] private Vector3[] startCutscenePath;
        [SerializeField] private GameObject massovak;

        public static bool TapAllow;
		public  BaseCarousel[] carusels;
		[HideInInspector] public BaseCarousel currentCarusel;
        /// <summary>
        /// Tickets left; SubTicket decrements it, and at zero or below GoOut and CheckEndPlaying
        /// take the ending path instead of returning to the park.
        /// </summary>
        public int ticketCounter = 2;

		/// <summary>
		/// Wide park shot the opening cutscene pans to and GoOut snaps back to, used with
		/// orthographic size 13.
		/// </summary>
		private Vector3 originCameraPosition = new Vector3(2.28f, 0, -10);
		private Camera mainCamera;
		/// <summary>
		/// Set on the first ride selection; it ends the idle loops and blocks repeat selections
		/// until GoOut clears it.
		/// </summary>
		private bool isSelect;
		/// <summary>
		/// Kept so GoToCaroutine can stop whichever idle loop is running, the opening cutscene or
		/// BatyaTalkroutine.
		/// </summary>
		private Coroutine startCutscene;
		/// <summary>
		/// Cached so the looping coroutines do not allocate a new wait on every pass.
		/// </summary>
		private WaitForSeconds wait05sec = new WaitForSeconds(0.5f);
		private WaitForSeconds wait1sec = new WaitForSeconds(1f);


        private void Awake()
        {
			Instance = this;
			mainCamera = Camera.main;
        }

	    private void Start()
		{
			TapAllow = false;
			// Starts zoomed in at a point off to the left; StartCutscene then tweens to
			// originCameraPosition and size 13 over 4 seconds.
			mainCamera.orthographicSize = 5;
			mainCamera.transform.position = new Vector3(-14.77f, 0.75f, -10);
			startCutscene = StartCoroutine(StartCutscene());
			ActiveBackButton(false, true);
			AudioController.Play("massovka").Loop(true).Start();
			ShowPlayButtons(false, 0f);
		}

		private void Update()
		{
			// Only the selected ride is driven each frame; in the park view nothing runs here.
			if (currentCarusel != null)
			{
				currentCarusel.Process();
			}
		}

        private void OnEnable()
        {
			// Static events keep references to their handlers, so each subscription here has a
			// matching removal in OnDisable.
			Character.GateTicket += SubTicket;
			EasyTouch.On_TouchStart += Tap;
            EasyTouch.On_TouchDown += Hold;
			Character.EndCarouselPlaying += CheckEndPlaying;
            TimerController.OnFinishHiddenTimer +=  ActiveExitButton;

        }
		private void OnDisable()
		{
			Character.GateTicket -= SubTicket;
			EasyTouch.On_TouchStart -= Tap;
            EasyTouch.On_TouchDown -=  Hold;

			Character.EndCarouselPlaying -= CheckEndPlaying;
            TimerController.OnFinishHiddenTimer -= ActiveExitButton;

        }

		private void OnDestroy()
		{
            Character.GateTicket -= SubTicket;
			EasyTouch.On_TouchStart -= Tap;
			Character.EndCarouselPlaying -= CheckEndPlaying;
            TimerController.OnFinishHiddenTimer -= ActiveExitButton;
        }

		private IEnumerator StartCutscene()
		{
			yield return null;
			{
					mainCamera.transform.DOMove(originCameraPosition, 4).OnComplete(() => ManagerGoogle.ShowSmallBanner(false));
					mainCamera.DOOrthoSize(13, 4).SetEase(Ease.Linear);
			}
			
			// The three characters share the first three waypoints and each stops at its own
			// fourth one: father at index 3, hippo at 4, george at 5, so startCutscenePath needs
			// at least six entries.
			var path = new Vector3[4];
			var pathHippo = new Vector3[4];
			var pathGeorge = new Vector3[4];

			for (int i = 0; i < 3; i++)
			{
				path[i] = startCutscenePath[i];
				pathHippo[i] = startCutscenePath[i];
				pathGeorge[i] = startCutscenePath[i];
			}
			path[3] = startCutscenePath[3];
			pathHippo[3] = startCutscenePath[4];
			pathGeorge[3] = startCutscenePath[5];

			hippo.Move();	
			hippo.transform.DOPath(pathHippo, 5.5f).SetEase(Ease.Linear).OnComplete(
				() => hippo.Idle());
			george.Move();
			george.transform.DOPath(pathGeorge, 5f).SetEase(Ease.Linear).OnComplete(
				() => george.Idle());
			father.Move();
			// Only the father's 6.5 s walk is awaited; as the longest, it outlasts hippo's 5.5 s
			// and george's 5 s walks.
			yield return father.transform.DOPath(path, 6.5f).SetEase(Ease.Linear).OnComplete(
				() => father.Idle()).WaitForCompletion();
			
			father.Talk();
			// PlaySound's return value is used as the wait time, so the coroutine resumes when the
			// clip has had time to finish.
			yield return new WaitForSeconds(AudioController.PlaySound("dh-14"));
			father.Idle();
			ShowPlayButtons(true, 0.2f);
			int count = 0;
            // Idle loop: count runs 0, 1, 2 and on the third pass the father talks and count
            // resets, so the voice line plays every third pass.
            while (!isSelect)
            {
                father.Flip();
                yield return wait1sec;
                hippo.Flip();
                yield return wait05sec;
                father.Flip();
				if (count >= 2 && !isSelect)
				{
					count = 0;
					father.Talk();
					yield return new WaitForSeconds(AudioController.PlaySound("dh-14"));            
					father.Idle();
				}
                else count++;
                yield return wait1sec;
                george.Flip();
                yield return wait1sec;
                hippo.Flip();
                yield return wait05sec;
                george.Flip();
                yield return wait1sec;
            }

		}

		public void SelectCarusel(Attraction carousel)
		{
			if (isSelect) return;
			isSelect = true;
            if (currentCarusel != null)
            {
                currentCarusel.Deactive();
            }
            TapAllow = false;
			StartCoroutine(GoToCaroutine(carousel));

        }
        IEnumerator GoToCaroutine(Attraction carousel)
        {
			ManagerGoogle.HideSmallBanner(true);
			ShowPlayButtons(false, 0.2f);
            // Only the first four rides are searched; if none has the chosen Name, currentCarusel
            // stays as it was.
            for (int i = 0; i < 4; i++)
            {
                if (carusels[i].Name == carousel) currentCarusel = carusels[i];
            }
            yield return null;
            mainCamera.transform.DOMove(currentCarusel.position, 2).SetEase(Ease.Linear);
            mainCamera.DOOrthoSize(6, 2).SetEase(Ease.Linear);
            // The fade starts one second into the two-second zoom, and the swap below happens
            // after another 0.5 s, when the fader is fully opaque.
            yield return new WaitForSeconds(1);
            Fader();
            yield return wait05sec;
            AudioController.Release(StreamGroup.VOICE);
            AudioController.Release(StreamGroup.FX);
            if (startCutscene != null)
            {
                StopCoroutine(startCutscene);
            }

            buyBtn.InitBuyStar(currentCarusel);
            ActiveBackButton(true, false);
            massovak.SetActive(false);
            
            // Characters are parked at their cutscene end points so they reappear there when GoOut
            // reactivates them.
            DeactiveCharacter(father, startCutscenePath[3]);
            DeactiveCharacter(hippo, startCutscenePath[4]);
            DeactiveCharacter(george, startCutscenePath[5]);

            currentCarusel.Active();
            // Camera tweens are killed before snapping, otherwise the running zoom would keep
            // moving the camera away from the ride's framing.
            mainCamera.DOKill();
            mainCamera.transform.DOKill();
            mainCamera.transform.position = currentCarusel.position;
            mainCamera.orthographicSize = currentCarusel.ortoSize;
        }

		void DeactiveCharacter(Character c, Vector3 position)
		{
            c.Idle();
			// Killing the path tween first keeps a running walk from overwriting the new position.
			c.transform.DOKill();
			c.transform.position = position;
			c.gameObject.SetActive(false);
		}

		/// <summary>
		/// Активация или деактивация кнопки выхода из аттракциона
		/// </summary>
		public void ActiveBackButton(bool active, bool isAnimate = true)
		{
			backBtn.interactable = active;
			// Every call hides the highlight spot; ActiveExitButton re-enables it after calling
			// this.
			btnSpot.SetActive(false);
			if (isAnimate)
			{
				if (active) {
					backBtn.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack);
				}
				else backBtn.transform.DOScale(0, 0.25f).SetEase(Ease.InBack);
			}
			else backBtn.transform.localScale = active ? Vector3.one : Vector3.zero;
		}

		public void GoOut()
		{
			ManagerGoogle.HideSmallBanner(true);
			// Stops the endless pulse started by ActiveExitButton and restores normal scale.
			backBtn.transform.DOKill();
			backBtn.transform.localScale = Vector3.one;
		    if (ticketCounter > 0)
            {
                ShowPlayButtons(false, 0f);

			// The callback runs at full black, so the ride is torn down and the park view rebuilt
			// unseen.
			Fader(() => 
			{
				ManagerGoogle.ShowSmallBanner(false);
				massovak.SetActive(true);
				AudioController.Play("massovka").Loop(true).Start();
				ActiveBackButton(false, false);
				buyBtn.Deactive();
				isSelect = false;
				currentCarusel.Deactive();
				currentCarusel = null;
				father.gameObject.SetActive(true);
				hippo.gameObject.SetActive(true);
				george.gameObject.SetActive(true);
				mainCamera.transform.position = originCameraPosition;
				mainCamera.orthographicSize = 13;
				// Stored in startCutscene so the next GoToCaroutine can stop this loop as well.
				startCutscene = StartCoroutine(BatyaTalkroutine());

			});
			}
			else
			{
				isSelect = false;
				StartCoroutine(GoOutroutine());
			}
		}

		private IEnumerator BatyaTalkroutine()
		{
          
            yield return wait05sec;
            father.Talk();
            // Random.Range with ints excludes the upper bound, so the clip name is "dh-12" or
            // "dh-13".
            yield return new WaitForSeconds(AudioController.PlaySound("dh-" + Random.Range(12, 14)));
            father.Idle();
			// Cleared here and set again by ShowrutinePlayButtons only once every play button has
			// appeared.
			TapAllow = false;
			ShowPlayButtons(true, 0.2f);
            
			int count = 0;
			while (!isSelect)
			{
				father.Flip();
				yield return wait1sec;
				hippo.Flip();
				yield return wait05sec;
				father.Flip();
				if (count >= 2 && !isSelect) 
                {
                    count = 0;
                    father.Talk();
                    yield return new WaitForSeconds(AudioController.PlaySound("dh-14"));            
                    father.Idle();
                }
				else count++;
				yield return wait1sec;
				george.Flip();
				yield return wait1sec;
				hippo.Flip();
				yield return wait05sec;
				george.Flip();
				yield return wait1sec;
			}


		}

		private IEnumerator GoOutroutine()
		{
			{
				var path = new Vector3[3];
				// i runs 2, 1, 0, so path holds startCutscenePath[2], [1], [0]: the shared entry
				// route walked in reverse.
				for (int i = 2; i >= 0; i--)
				{
					path[2 - i] = startCutscenePath[i];
				}

				Fader();
				yield return wait05sec;

				AudioController.Play("massovka").Loop(true).Start();
				currentCarusel.Deactive();
				father.gameObject.SetActive(true);
				hippo.gameObject.SetActive(true);
				george.gameObject.SetActive(true);

				buyBtn.Deactive();
				ActiveBackButton(false, false);
				mainCamera.transform.position = new Vector3(3.55f, 1.26f, -10);
				mainCamera.orthographicSize = 6;
				yield return wait05sec;


				TapAllow = false;



				hippo.Joy();
				father.Joy();
				yield return new WaitForSeconds(george.Joy());
				hippo.Joy();
				father.Joy();
				yield return new WaitForSeconds(george.Joy());
				hippo.Talk();
				yield return new WaitForSeconds(AudioController.PlaySound("hp-10"));

				// Setting each character's scale to its left value turns it to face back along the
				// exit path before walking.
				father.transform.localScale = father.left;
				hippo.transform.localScale = hippo.left;
				george.transform.localScale = george.left;

				hippo.Move();
				hippo.transform.DOPath(path, 5.5f).SetEase(Ease.Linear);
				george.Move();
				george.transform.DOPath(path, 6.5f).SetEase(Ease.Linear);
				father.Move();
			    father.transform.DOPath(path, 5f).SetEase(Ease.Linear);
				// The dialogue opens after three seconds, while the characters are still walking.
				yield return new WaitForSeconds(3);
				finalPanel.OpenDialogue();
			}
		}

		public void SwitchToScene()
		{
			SceneLoader.SwitchToScene(Scenes.Playground);
		}

		public void Fader(System.Action callback = null)
		{
			StartCoroutine(Faderoutine(callback));
		}

		IEnumerator Faderoutine(System.Action callback = null)
		{
			// Input stays blocked for the whole fade-in and fade-out and is re-enabled only at the
			// end, one second after the start.
			TapAllow = false;
			fader.gameObject.SetActive(true);
			fader.DOFade(1, 0.5f);
			yield return wait05sec;
			callback?.Invoke();
			fader.DOFade(0, 0.5f);
			yield return wait05sec;
			fader.gameObject.SetActive(false);
			TapAllow = true;
		}

		public void ShowTicket(bool isShow)
		{
			// Only the element at index 1 is toggled.
			UITicekt[1].gameObject.SetActive(isShow);
		}


		public void ShowPlayButtons(bool show, float time = 0.2f)
		{
			if (show)
			{
				StartCoroutine(ShowrutinePlayButtons());
			}
			else
			{
                // A zero duration hides the buttons silently, as Start and GoOut do.
                if (time > 0)
                {
                    AudioController.PlaySound("Throw", StreamGroup.FX);
                }
                for (int i = 0; i < playBtns.Length; i++)
				{
					playBtns[i].ShowBtn(false, time);
				}
			}
		}

		/// <summary>
		/// Buttons appear 0.2 s apart, so with four buttons input opens 0.8 s after the first one
		/// starts showing.
		/// </summary>
		private IEnumerator ShowrutinePlayButtons()
		{
			for (int i = 0; i < playBtns.Length; i++)
			{
				playBtns[i].ShowBtn(true, 0.2f);
				yield return new WaitForSeconds(0.2f);
            }
            TapAllow = true;


    }

		/// <summary>
		/// Handler for the hidden timer's finish: shows the back button, then pulses it between
		/// scale 1 and 1.2 forever after a 0.25 s delay.
		/// </summary>
		public void ActiveExitButton()
		{
			ActiveBackButton(true);
			backBtn.transform.DOScale(1.2f, 1f).SetDelay(0.25f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
			btnSpot.SetActive(true);
		}

		private void SubTicket()
		{
            try
            {
                // Index is 2 - ticketCounter: with 2 tickets the first element is animated, with 1
                // the second; an index outside the array throws and the catch treats the tickets
                // as used up.
                var curTicket = UITicekt[2 - ticketCounter].transform;
                curTicket.DOScale(1.2f, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    AudioController.PlaySound("remove_ticket", StreamGroup.FX);
                    curTicket.DOScale(0, 0.4f).SetEase(Ease.Linear);
                });
                // The decrement comes after the animation is started, so each element is chosen
                // from the count before the ticket is spent.
                ticketCounter--;
            }
            catch
            {
                ticketCounter = 0;
                GoOut();
            }

        }

        void Tap(Gesture g)
        {
            try
            {
                if (TapAllow)
                {
                    if (currentCarusel != null) currentCarusel.Tap(g);
                    else
                    {
                        // In the park, a tap on anything other than a ride button leaves rideButton null.
                        // The resulting exception is caught and ignored below.
                        var rideButton = g.pickedObject.GetComponent<SelectCarouselButton>();
                        SelectCarusel(rideButton.Name);
                    }
                }
            }
            catch
            {

            }
        }

        public void Hold(Gesture g)
        {
            try
            {
                // With no active ride, currentCarusel.Name throws and the exception is swallowed,
                // so holds do nothing in the park view.
                if (TapAllow && (currentCarusel.Name == Attraction.SpaceShip || currentCarusel.Name == Attraction.Carusel))
					currentCarusel.Tap(g);
			}
			catch
            {

            }
		}

		private void CheckEndPlaying()
		{
			// Called when a ride play finishes; with no tickets left it waits 0.5 s, then GoOut
			// starts the outro.
			if (ticketCounter <= 0) {
				TapAllow = false;
				DOVirtual.DelayedCall(0.5f, () => GoOut());
			}
			else
			{
				ActiveBackButton(true);
				TapAllow = true;
			}
		}

	}
}
