/*
 * Describes one cross-promotion ad as a serializable server document, registering each of its nine
 * fields under a snake_case key.
 */
using System;

namespace LanneVik {
    [Serializable()]
    public class CrossPromotionAd : Evrario.ServerObjectDocument {
        public System.String locationId;
        public System.String name;
        public System.Int32 adIndex;
        public System.String videoUrl;
        public System.Int32 loopCount;
        public System.String status;
        public System.String actionUrl;
        public System.String backupImageUrl;
        public System.Int64 timer;
        
        protected override void AddMappings() {
            // Base mappings are registered before this class adds its own keys.
            base.AddMappings();
            this.AddMapping("location_id", () => locationId);
            this.AddMapping("name", () => name);
            this.AddMapping("ad_index", () => adIndex);
            this.AddMapping("video_url", () => videoUrl);
            this.AddMapping("loop_count", () => loopCount);
            this.AddMapping("status", () => status);
            // The key is "actioned_url", so it does not mirror the field name the way the other
            // keys do.
            this.AddMapping("actioned_url", () => actionUrl);
            this.AddMapping("backup_image_url", () => backupImageUrl);
            // Held as a 64-bit integer under "timer_ms", unlike the 32-bit index and loop count.
            this.AddMapping("timer_ms", () => timer);
        }
        
    } // class CrossPromotionAd
}
