/*
 * Fills the Text on the same object with the localized string for the chosen alias name. It
 * refreshes on enable and again on every language load while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL.Localization
{
    [RequireComponent(typeof(Text))]
    [AddComponentMenu("UI/OBTAVEL/Localized Text Enum Key")]
    public class LanguageText : MonoBehaviour
    {
        public AliasNames alias;

        public enum AliasNames
        {
            play_btn,
        }
        
        private void OnEnable()
        {
            Refresh();
            LocalizationManager.OnLanguageLoaded += Refresh;
        }

        private void OnDisable()
        {
            LocalizationManager.OnLanguageLoaded -= Refresh;
        }

        /// <summary>
        /// The language argument is ignored; the text is always looked up again by alias name.
        /// </summary>
        public void Refresh(Languages.Language any_lang = Languages.Language.Default)
        {
            GetComponent<Text>().text = LocalizationManager.GetString(alias.ToString());
        }
    }
}
