/*
 * Runs a rate-this-app popup. Init counts launches in PlayerPrefs and takes a locale. f_ShowAtempt
 * or f_ShowRateWin then activates the window, and a coroutine slides it to the origin while
 * dimming a backdrop. Each mouse press in Update is raycast against tagged colliders: star taps
 * light stars and decide whether OK opens the store page, and on release OK or Exit closes the
 * window and raises OnClose. The launch counter and a rated flag persist through static key
 * helpers, which read a missing key as -1.
 */
namespace DordeTia
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class CK_RateUs : MonoBehaviour
    {
		/// <summary>
		/// Appended to the market details URL that OK opens once a star above index 2 has been
		/// tapped.
		/// </summary>
		public string AppPackageNAme = string.Empty;
        [HideInInspector]
        public const string k_Rate = "RateUs";
        public const string k_RateButton = "RateButton";
        
        public static CK_RateUs Instance;

        public bool m_isUseDakrPlane = false;

        public SpriteRenderer msr_Dark;
        
        public BoxCollider m_Block;

        /// <summary>
        /// Launch count needed before f_ShowAtempt shows the window; with 3, the third Init stores
        /// 3 and the next attempt shows it.
        /// </summary>
        public int ShowCount = 0;
        
        public List<CK_RateUsLang> ml_Ratelang = new List<CK_RateUsLang>();


        private AudioClip m_AudioClip;
        public TextMesh mt_Label0;
        public TextMesh mt_Label1;
        public List<GameObject> ml_ListGO = new List<GameObject>();
        public List<BoxCollider> ml_buttonList = new List<BoxCollider>();

        public GameObject buttonRate;
        private bool m_buttonRateIsPress = false;

        public event Action OnOpen;
        public event Action OnClose;

        public CK_Enums.Local me_Locale
        {
            get { return locale; }
            set { locale = value; }
        }

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(this);

            // Labels sort five steps above the window's own sprite on the same layer, so the text
            // draws over the background.
            mt_Label0.GetComponent<Renderer>().sortingOrder = gameObject.GetComponent<SpriteRenderer>().sortingOrder + 5;
            mt_Label0.GetComponent<Renderer>().sortingLayerName = gameObject.GetComponent<SpriteRenderer>().sortingLayerName;

            mt_Label1.GetComponent<Renderer>().sortingOrder = gameObject.GetComponent<SpriteRenderer>().sortingOrder+ 5;
            mt_Label1.GetComponent<Renderer>().sortingLayerName = gameObject.GetComponent<SpriteRenderer>().sortingLayerName;

            // Restored when OK is pressed before a high enough star has been chosen.
            startPos = gameObject.transform.position;
        }

        private Vector3 startPos;

        /// <summary>
        /// Call once per launch. The locale set here takes effect when the window opens, because
        /// _SetRateWindow reloads the texts.
        /// </summary>
        public void Init(CK_Enums.Local local)
        {
			f_setLocalization();
            f_setStartRateCount();
            me_Locale = local;
            msr_Dark.gameObject.SetActive(m_isUseDakrPlane);
        }

        private void Update()
        {
            f_Click();
        }

        private CK_Enums.Local locale = CK_Enums.Local.none;

        private GameObject obj = null;

        private void f_Click()
        {
            Ray ray;
            RaycastHit hit;
            if (Input.GetMouseButtonDown(0))
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 50.0F))
                {
                    if (hit.collider.CompareTag("Rate_Ok"))
                    {
                        obj = hit.collider.gameObject;
                        if (goRate)
                        {
							f_ButtonPressedDown(obj.transform);
							m_buttonRateIsPress = true;
                            Application.OpenURL("market://details?id=" + AppPackageNAme);
                            // Rated: the window is not due again (f_ShowAtempt).
                            f_IsRate();
                            
                            
                        }
                        else
                            gameObject.transform.position = startPos;
                    }

                    if (hit.collider.CompareTag("Rate_Exit"))
                    {
                        obj = hit.collider.gameObject;
                        f_ButtonPressedDown(obj.transform);
                        m_buttonRateIsPress = true;
                    }

                    // Star objects are named by their index, which int.Parse reads. Index 3 or
                    // higher arms the store link. A lower star disarms it and resets the launch
                    // counter to 0, so the window waits another ShowCount launches. Either tap
                    // brightens OK and enables its collider.
                    if (hit.collider.CompareTag("Rate_Star"))
                    {
                        f_SetActiveStar(int.Parse(hit.collider.gameObject.name));
                        if (int.Parse(hit.collider.gameObject.name) > 2)
                            goRate = true;
                        else
                        {
                            goRate = false;
                            f_SetKey(k_Rate, 0);
                        }
                        buttonRate.GetComponent<SpriteRenderer>().color = Color.white;
                        buttonRate.GetComponent<BoxCollider>().enabled = true;
                    }
                }
            }


            // The window closes on release, and only after Exit or an armed OK, so a star tap or
            // an unarmed OK leaves it open.
            if (Input.GetMouseButtonUp(0) && m_buttonRateIsPress)
            {
                f_CloseRateWindow();
                if (obj != null)
                    f_ButtonPressedUp(obj.transform);
                obj = null;
                m_buttonRateIsPress = false;
            }
        }

        private bool goRate = false;
        public void f_SetActiveStar(int index)
        {
            // Lights stars 0 through index and half-fades the rest; with index 2 and five stars,
            // stars 0 to 2 are opaque and 3 to 4 are at alpha 0.5.
            for (int i = 0; i < ml_ListGO.Count; i++)
            {
                if (i <= index)
                    ml_ListGO[i].GetComponent<SpriteRenderer>().color = Color.white;
                else
                    ml_ListGO[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
            }
        }
        //------------------------------------------------------
        #region Show
        public void f_ShowAtempt()
        {
            // If the counter is below ShowCount, or f_IsRate has stored 666, the application quits
            // instead of showing the window.
            if (f_GetKey(k_Rate) >= ShowCount && f_GetKey(k_RateButton) != 666)
            {
                gameObject.SetActive(true);
                StartCoroutine(_SetRateWindow(true));
            }
            else
                Application.Quit();
        }
        /// <summary>
        /// Deactivating the object also stops Update, so no clicks are handled until the window is
        /// shown again.
        /// </summary>
        private void f_CloseRateWindow()
        {
            if (OnClose != null)
                OnClose();
            m_Block.enabled = false;
            msr_Dark.color = new Color(1f, 1f, 1f, 0);
            gameObject.SetActive(false);
        }
        public void f_ShowRateWin()
        {
            gameObject.SetActive(true);
            StartCoroutine(_SetRateWindow(true));
        }
        #endregion

        //------------------------------------------------------
        private IEnumerator _SetRateWindow(bool _MglaSwich)
        {
            f_setLocalization();

            // Both buttons stay disabled until the slide ends, and m_Block stays enabled until
            // f_CloseRateWindow turns it off.
            ml_buttonList[0].enabled = false;
            ml_buttonList[1].enabled = false;
            m_Block.enabled = true;

            if (_MglaSwich)
            {
                if (OnOpen != null)
                {
                    OnOpen();
                    
                }

                // MoveTowards lands exactly on the target, so the loop ends; at 10 units per
                // second, a window 5 units up arrives in half a second. The backdrop only eases
                // toward half alpha meanwhile.
                while (gameObject.transform.position.y != 0f)
                {
                    msr_Dark.color = Color.Lerp(msr_Dark.color, new Color(1f, 1f, 1f, 0.5f), Time.deltaTime);
                    gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, new Vector3(0, 0, gameObject.transform.position.z), Time.deltaTime * 10);
                    yield return null;
                }
            }
            ml_buttonList[0].enabled = true;
            ml_buttonList[1].enabled = true;
        }

        private void f_setLocalization()
        {
            // When several entries match the locale, the last one wins; when none match, the texts
            // and clip are left unchanged.
            for (int i = 0; i < ml_Ratelang.Count; i++)
            {
                if (ml_Ratelang[i].me_Local == locale)
                {
                    mt_Label0.text = ml_Ratelang[i].RateUsText0;
                    mt_Label1.text = ml_Ratelang[i].RateUsText1;
                    m_AudioClip = ml_Ratelang[i].RateVoise;
                }
            }
        }
        #region Static  Key

        /// <summary>
        /// A missing counter (-1) becomes 0 and is then incremented, so the first launch stores 1
        /// and the second stores 2.
        /// </summary>
        public static void f_setStartRateCount()
        {
            if (f_GetKey(k_Rate) < 0)
                f_SetKey(k_Rate, 0);

            if (f_GetKey(k_Rate) >= 0)
            {
                f_SetKey(k_Rate, f_GetKey(k_Rate) + 1);
            }
        }

        public static void f_IsRate()
        {
            f_SetKey(k_RateButton, 666);
        }

        public static int f_SetKey(string _key, int _value)
        {
            PlayerPrefs.SetInt(_key, _value);
            return _value;
        }

        public static int f_GetKey(string _key)
        {
            if (PlayerPrefs.HasKey(_key))
            {
                return PlayerPrefs.GetInt(_key);
            }
            return -1;
        }

        #endregion
        private Vector3 m_buttonScale;
        private void f_ButtonPressedDown(Transform obj)
        {
            // Shrinks by 10% to show the press; ButtonPressedUp restores the prior scale.
            m_buttonScale = obj.localScale;
            obj.localScale -= new Vector3(obj.localScale.x * 0.1f,
                   obj.localScale.y * 0.1f,
                   obj.localScale.z * 0.1f);
        }
             
        private void f_ButtonPressedUp(Transform obj)
        {
            obj.localScale = m_buttonScale;
        }
    }
        /// <summary>
        /// Serializable so the inspector can fill ml_Ratelang with one entry per locale, each
        /// holding a text pair and a voice clip.
        /// </summary>
        [System.Serializable]
    public class CK_RateUsLang
    {
        public CK_Enums.Local me_Local = new CK_Enums.Local();
        public AudioClip RateVoise = null;
        public string RateUsText0;
        public string RateUsText1;
    }
}
