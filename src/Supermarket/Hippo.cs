/*
 * Hippo character that adds a laughing sound to the base Joy and Laugh triggers, choosing between
 * clips 1 and 2.
 */
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;

namespace Supermarket
{


    public class Hippo : Character
    {
        public override void Joy()
        {
            base.Joy();
            // Int Random.Range excludes 3, so clips 1 and 2 are chosen.
            AudioController.Play("laught_Hippo_" + Random.Range(1,3)).Group(StreamGroup.VOICE).Pitch(Random.Range(0.95f, 1.05f)).Start();
        }
        public override void Laugh()
        {
            base.Laugh();
            // A draw above 0.5 picks clip 1, otherwise clip 2. This plays on FX, while Joy plays
            // on VOICE with a small pitch spread.
            AudioController.PlaySound("laught_Hippo_" + (Random.Range(0f,1f) > 0.5f ? 1 : 2), StreamGroup.FX, 1, false);
        }
    }

}
