using System.Collections.Generic;

namespace Core
{
    /// <summary>
    /// Used to track the keys of GetGameSavedValue.
    /// These parameters will be used by GetGameSavedValue.
    /// </summary>
    public class BucketHaptic : BucketBase
    {
        private const string BUCKET_KEY = "BUCKET_HAPTIC_MANAGER";

        public const string HAPTIC_ENABLED = "haptic_enabled";



        /// <summary>
        /// Registers the haptic setting so lookups by key resolve to this bucket; the base keys are
        /// added first.
        /// </summary>
        public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
        {
            base.AddKeys(keyBucketDict);

            keyBucketDict.Add(HAPTIC_ENABLED, this);
        }

        public override string GetBucketKey()
        {
            return BUCKET_KEY;
        }
    }
}
