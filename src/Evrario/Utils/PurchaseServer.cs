using System;
using System.Collections;
using UnityEngine;
using Core.Utils;
using Evrario;
using LanneVik;

namespace Evrario.Utils
{
    /// <summary>
    /// Purchase requests: sends an app store receipt to the server, which verifies it and answers
    /// the Purchase (or, for a subscription, the SubscriptionRecord). Answers go to the delegate.
    /// </summary>
    public class PurchaseServer
    {
        public interface IDelegate
        {
            void PurchaseSuccess(ResponseObjectHandler objHandler);
            void PurchaseFail(Hashtable errorTable);
        }

        private IDelegate m_delegate;

        public PurchaseServer(IDelegate purchaseDelegate)
        {
            m_delegate = purchaseDelegate;
        }

        /// <summary>
        /// Sends the receipt of a one time app store product for verification.
        /// </summary>
        public void PurchaseAppStoreProduct(string productCode, string receipt, bool restore, string localisedPrice, string currencyCode)
        {
            Request requestObject = new Request()
            {
                method = "POST",
                endpoint = "purchases",
                action = "app-store-product"
            };

            Hashtable args = requestObject.requestData.args;
            args.Add("product_code", productCode);
            args.Add("receipt", receipt);
            args.Add("restore", restore);
            args.Add("localised_price", localisedPrice);
            args.Add("currency_code", currencyCode);
            args.Add("platform", Application.platform.ToString());

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, string.Empty, HandlePurchaseError, HandlePurchaseSuccess, null);
        }

        /// <summary>
        /// Sends a subscription for verification. Without a receipt the server answers the
        /// subscription's current state (for example, expired).
        /// </summary>
        public void PurchaseAppStoreSubscription(string productCode, string transactionID, string receipt)
        {
            Request requestObject = new Request()
            {
                method = "POST",
                endpoint = "purchases",
                action = "app-store-subscription"
            };

            Hashtable args = requestObject.requestData.args;
            args.Add("product_code", productCode);
            args.Add("transaction_id", transactionID);
            args.Add("receipt", receipt);
            args.Add("platform", Application.platform.ToString());

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, string.Empty, HandlePurchaseError, HandlePurchaseSuccess, null);
        }

        private void HandlePurchaseSuccess(ResponseObjectHandler objHandler)
        {
            m_delegate.PurchaseSuccess(objHandler);
        }

        private void HandlePurchaseError(Hashtable errorTable)
        {
            m_delegate.PurchaseFail(errorTable);
        }
    }
}
