/*
 * Holds a serializable map from string keys to integer balances and exposes it under the
 * "balances" key.
 */
using System;

namespace LanneVik {
    [Serializable()]
    public class Bank : Evrario.ServerObjectDocument {
        public System.Collections.Generic.Dictionary<string,System.Int32> balances;
        
        protected override void AddMappings() {
            base.AddMappings();
            this.AddMapping("balances", () => balances);
        }
        
    } // class Bank
}
