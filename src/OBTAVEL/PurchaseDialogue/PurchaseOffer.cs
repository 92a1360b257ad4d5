/*
 * Scene offer pointing to the PurchaseMeNew scene, with an empty scene list kept in one set that
 * is returned on every call.
 */
using System.Collections.Generic;

namespace OBTAVEL.PurchaseDialogue
{
    [SceneManagement.InitializeSceneOffer]
    public class PurchaseOffer : PurchaseBaseOffer
    {
        private readonly HashSet<string> purchase_dialogue_after = new HashSet<string>();

        public override HashSet<string> ScenesList()
        {
            return purchase_dialogue_after;
        }

        public override string OfferScene()
        {
            return Scenes.PurchaseMeNew.ToString();
        }
    }
}
