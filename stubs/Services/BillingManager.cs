// Stand-in for the billing service: OBTAVEL.IAP.BillingManager, BillingManagerBase, ProductProperties (always unpaid).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL.IAP
{
    public class BillingManagerBase
    {
        public static event Action<ProductProperties> OnPurchaseSucceded;
        public static event Action OnPurchaseFailure;

        protected static void RaisePurchaseSucceded(ProductProperties properties)
        {
            if (OnPurchaseSucceded != null)
            {
                OnPurchaseSucceded(properties);
            }
        }

        protected static void RaisePurchaseFailure()
        {
            if (OnPurchaseFailure != null)
            {
                OnPurchaseFailure();
            }
        }
    }

    /// <summary>
    /// Nothing can be paid here: every product is unbought and every purchase fails, unless a test's own call
    /// marked the product bought.
    /// </summary>
    public class BillingManager : BillingManagerBase
    {
        private static readonly HashSet<Products> bought = new HashSet<Products>();

        /// <summary>
        /// For tests only; nothing in the game or the host calls it.
        /// </summary>
        public static void MarkBoughtForTest(Products product, bool isBought = true)
        {
            if (isBought)
            {
                bought.Add(product);
            }
            else
            {
                bought.Remove(product);
            }
        }

        public static bool IsProductPurchased(Products product)
        {
            return bought.Contains(product);
        }

        public static void Purchase(Products product)
        {
            if (bought.Contains(product))
            {
                Host.Log("purchase " + product + " bought");
                RaisePurchaseSucceded(new ProductProperties { product = product.ToString() });
            }
            else
            {
                Host.Log("purchase " + product + " failed (unpaid)");
                RaisePurchaseFailure();
            }
        }
    }

    public class ProductProperties
    {
        /// <summary>
        /// The product id (the Products name).
        /// </summary>
        public string product;
    }
}
