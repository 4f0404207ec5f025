using System.Collections.Generic;

namespace Core
{
    /// <summary>
    /// Used to track the keys of GetGameSavedValue.
    /// These parameters will be used by GetGameSavedValue.
    /// </summary>
    public class BucketPalette : BucketBase
    {
        private const string BUCKET_KEY = "BUCKET_PALETTE";


        public const string COLOR_BLIND_ON = "COLOR_BLIND_ON";


        /// <summary>
        /// Registers the colour-blind flag with this bucket; Add throws on a key already taken by
        /// another bucket.
        /// </summary>
        public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
        {
            base.AddKeys(keyBucketDict);

            keyBucketDict.Add(COLOR_BLIND_ON, this);
        }

        public override string GetBucketKey()
        {
            return BUCKET_KEY;
        }
    }
}
