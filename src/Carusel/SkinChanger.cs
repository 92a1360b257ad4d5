/*
 * Picks the visual skin for this object: on Awake, if the product in sku has been bought, it loads
 * skins[1]. InitSkin replaces whatever skin is current with a fresh instance of skins[lvl],
 * parented to this transform at its local origin.
 */
using UnityEngine;
using UnityEngine.UI;
using OBTAVEL.IAP;
using OBTAVEL;
using OBTAVEL.Audio;

namespace Carusel
{
    public class SkinChanger : MonoBehaviour
    {
        public Attraction Name;

        [SerializeField]
        private Products sku;

        [SerializeField]
        private GameObject currentSkin;
        [SerializeField] private GameObject[] skins = null;

        public void Awake()
        {
            if (BillingManager.IsProductPurchased(sku))
            {
                InitSkin(1);
            }
        }

        public void InitSkin(int lvl)
        {
            if (currentSkin != null)
            {
                // Destroy only takes effect after the current frame, so the old skin is first
                // moved under this object's parent and is no longer a child of this transform in
                // the meantime.
                currentSkin.transform.parent = transform.parent;
                Destroy(currentSkin);
            }

            currentSkin = Instantiate(skins[lvl]);
            currentSkin.transform.parent = transform;
            currentSkin.transform.localPosition = Vector3.zero;
        }
    }
}
