/*
 * Holds per-location cross-promotion flags and a free-form settings table as a serializable server
 * document, plus an extension method that reads an integer from that table with a default.
 */
using System;

namespace LanneVik {
    public static class CrossPromotionLocationExtension {
        
        /// <summary>
        /// Returns fallbackValue when the table is null, lacks the key or holds null there; for
        /// example, with no custom settings, GetIntParam(config, "x", 5) returns 5.
        /// </summary>
        public static int GetIntParam(this CrossPromotionLocationInfo config, string param, int fallbackValue = 0) {
            if (config.customSettings != null && config.customSettings.ContainsKey(param)) {
                // The stored object is unboxed with a direct int cast, so a boxed long or other
                // type throws InvalidCastException.
                return config.customSettings[param] == null ? fallbackValue : (int) config.customSettings[param];
            }
            
            return fallbackValue;
        }
    }
    
    [Serializable()]
    public class CrossPromotionLocationInfo : Evrario.ServerObjectDocument {
        public System.String name;
        public System.Boolean mute;
        public System.Boolean showAds;
        public System.Boolean dailyReset;
        /// <summary>
        /// Untyped table with no fixed key set; GetIntParam reads its entries as ints.
        /// </summary>
        public System.Collections.Hashtable customSettings;
        
        protected override void AddMappings() {
            base.AddMappings();
            this.AddMapping("name", () => name);
            this.AddMapping("mute", () => mute);
            this.AddMapping("show_ads", () => showAds);
            this.AddMapping("daily_reset", () => dailyReset);
            this.AddMapping("custom_settings", () => customSettings);
        }
        
    } // class CrossPromotionLocationInfo
}
