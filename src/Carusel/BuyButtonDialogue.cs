/*
 * Shows a purchase dialogue for one product. OpenDialogue shows the matching carousel image and
 * makes a blocker click close the panel. Purchase listens for billing success and starts the
 * purchase. A success for the same product closes the panel and tells the star. CloseDialogue
 * removes both handlers.
 */
using System;
using UnityEngine;
using OBTAVEL;
using OBTAVEL.IAP;

namespace Carusel
{
    public class BuyButtonDialogue : DialoguePanel
    {
        [Serializable]
        struct CarouselImage
        {
            public Products type;
            public GameObject image;
        }

        [SerializeField] private BuyStar star;
        [SerializeField] CarouselImage[] carouselImages;

        Products product;
        public void OpenDialogue(Products product)
        {
            this.product = product;

            // Every image is hidden first, then each image whose type equals the product is shown,
            // so several entries with the same type all appear.
            for (int i = 0; i < carouselImages.Length; i++)
            {
                carouselImages[i].image.SetActive(false);
                if (carouselImages[i].type == product)
                    carouselImages[i].image.SetActive(true);
            }

            CustomeCanvasBlocker.OnClick += CloseDialogue;
            ShowPannel(true);
        }

        public void CloseDialogue()
        {
            CustomeCanvasBlocker.OnClick -= CloseDialogue;
            BillingManagerBase.OnPurchaseSucceded -= OnPurchaseSucceded;
            ShowPannel(false);
            star.PurchaseClosed();
        }

        public void Purchase()
        {
            // The handler is added only when a purchase starts and removed in CloseDialogue, so
            // successes while the dialogue is closed are ignored.
            BillingManagerBase.OnPurchaseSucceded += OnPurchaseSucceded;
            BillingManager.Purchase(product);
        }

        private void OnPurchaseSucceded(ProductProperties prop)
        {
            // Billing reports the product as a string, so the enum is compared by its name.
            if(prop.product==product.ToString())
            {
                CloseDialogue();
                star.Purchase();
            }
        }

        protected override void ShowPannel(bool param, bool use_tween = true)
        {
            base.ShowPannel(param, use_tween);
        }
    }
}
