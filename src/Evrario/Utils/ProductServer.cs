using System;
using System.Collections;
using UnityEngine;
using Core.Utils;
using Evrario;
using LanneVik;

namespace Evrario.Utils
{
    /// <summary>
    /// Product requests: the game's products with their categories. Answers go to the delegate.
    /// </summary>
    public class ProductServer
    {
        public interface IDelegate
        {
            void GetProductsSuccess(ResponseObjectHandler objHandler);
            void GetProductsCacheSuccess(ResponseObjectHandler objHandler);
            void GetProductsFail();
        }

        private IDelegate m_delegate;

        public ProductServer(IDelegate productDelegate)
        {
            m_delegate = productDelegate;
        }

        /// <summary>
        /// Requests the game's products; a kept answer younger than cacheTime (ms) is used instead.
        /// </summary>
        public void GetProducts(int cacheTime)
        {
            Request requestObject = new Request()
            {
                method = "GET",
                endpoint = "products",
                cacheToDisk = true
            };

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, string.Empty, HandleProductsError, HandleProductsSuccess, HandleProductsCache, cacheTime);
        }

        private void HandleProductsSuccess(ResponseObjectHandler objHandler)
        {
            m_delegate.GetProductsSuccess(objHandler);
        }

        private void HandleProductsCache(ResponseObjectHandler objHandler)
        {
            m_delegate.GetProductsCacheSuccess(objHandler);
        }

        private void HandleProductsError(Hashtable error)
        {
            m_delegate.GetProductsFail();
        }
    }
}
