/*
 * Defines two enumerations used by the package: button kinds and locales. CK_RateUs starts with
 * the final Local member, none, and keeps it until a locale is assigned.
 */
namespace DordeTia
{
    using UnityEngine;

    public class CK_Enums : MonoBehaviour
    {
        public enum ButtonType
        {
            eEmpty,
            ePlay,
            eSite,
            eRate,
            ePro,
            eMenu,
            eBack,
            eSound,
            eExit,
        }

        public enum Local
        {
            RUS,//0
            ENG,//1
            ISP,//2
            ITAL,//3
            GER,//4
            POL,//5
            PORT,//6
            FRA,//7
            GRES,//8
            CHI,//9
            CHE,//10
            DAU,//11
            none,//12
        }
    }
}
