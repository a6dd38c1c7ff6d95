/*
 * Store provider with no store behind it. A product request reports success at once, with an empty
 * product list. A purchase reports the inspector-set result for that product after a two-second
 * coroutine wait.
 */
namespace Game.Services
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    using Framework.Events;

    [DisallowMultipleComponent]
    public sealed class FakeStoreServiceProvider : AComponent, IStoreServiceProvider
    {
        /// <summary>
        /// Purchases succeed by default; clearing m_purchaseProductResult in the inspector makes
        /// every purchase report failure.
        /// </summary>
        private const bool PURCHASE_PRODUCT_RESULT_DEFAULT = true;

        [SerializeField]
        private bool m_purchaseProductResult = PURCHASE_PRODUCT_RESULT_DEFAULT;

        private bool PurchaseProductResult
        {
            get
            {
                return m_purchaseProductResult;
            }
        }

        #region IStoreServiceProvider

        public void PurchaseProduct(string _productId)
        {
            StartCoroutine(EmulatePurchaseProductServerWait(_productId));
        }

        public void RequestProducts()
        {
            EventServiceProvider.OnProductsLoaded(true, new KeyValuePair<string, string>[0]);
        }

        #endregion IStoreServiceProvider

        /// <summary>
        /// WaitForSeconds uses scaled time, so while Time.timeScale is 0 the result is not
        /// reported.
        /// </summary>
        private IEnumerator EmulatePurchaseProductServerWait(string _productId)
        {
            // эмуляция обращения к серверу
            yield return new WaitForSeconds(2f);
            EventServiceProvider.OnProductPurchased(PurchaseProductResult, _productId);
        }
    }
}
