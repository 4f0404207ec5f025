/*
 * Save-data bucket keyed BUCKET_PRODUCTS that claims the upgrade-restore flag key and the video
 * reward key in the shared key-to-bucket dictionary.
 */
using System.Collections.Generic;

namespace Core
{
	public class BucketProducts : BucketBase
    {    
    	#region constants
    	private const string BUCKET_KEY = "BUCKET_PRODUCTS";

        public const string UPGRADE_RESTORE_REQUIRED = "upgrade_restore_required";
		public const string VIDEO_REWARD_KEY = "VIDEO_REWARD_KEY_";
        #endregion

		public override string GetBucketKey ()
        {
            return BUCKET_KEY;
        }

		public override void AddKeys (Dictionary<string, BucketBase> keyBucketDict)
        {   
			base.AddKeys (keyBucketDict);

            keyBucketDict.Add (UPGRADE_RESTORE_REQUIRED, this);
			// Only the exact prefix string is registered; the dictionary will not match longer
			// keys built from it.
			keyBucketDict.Add (VIDEO_REWARD_KEY, this);
        }
	}
}
