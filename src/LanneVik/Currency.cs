/*
 * Describes a currency as a serializable server document with its names, code, image, registration
 * gift amount and purchase rules, each registered under a snake_case key.
 */
using System;

namespace LanneVik {
    [Serializable()]
    public class Currency : Evrario.ServerObjectDocument {
        public PurchaseRule[] purchaseRules;
        public System.String name;
        public System.String plural;
        public System.String code;
        public System.Int32 giftedAtRegistration;
        public System.String imageUrl;
        
        protected override void AddMappings() {
            base.AddMappings();
            // The purchase rules array is registered first, followed by the scalar fields.
            this.AddMapping("purchase_rules", () => purchaseRules);
            this.AddMapping("name", () => name);
            this.AddMapping("plural", () => plural);
            this.AddMapping("code", () => code);
            this.AddMapping("gifted_at_registration", () => giftedAtRegistration);
            this.AddMapping("image_url", () => imageUrl);
        }
        
    } // class Currency
}
