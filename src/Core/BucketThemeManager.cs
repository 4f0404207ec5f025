/*
 * Save-data bucket keyed BUCKET_THEME_MANAGER that claims the theme save data key and the last
 * unlocked inventory item id key, and keeps both out of cloud save.
 */
using System.Collections.Generic;

namespace Core
{
	public class BucketThemeManager : BucketBase
    {    
    	#region constants
    	private const string BUCKET_KEY = "BUCKET_THEME_MANAGER";

		public const string CURRENT_THEME_SAVE_DATA = "theme_save_data";
		public const string LAST_INV_ITEM_UNLOCKED_CLIENT_ID = "LAST_INV_ITEM_UNLOCKED_CLIENT_ID";
        #endregion

		public override string GetBucketKey ()
        {
            return BUCKET_KEY;
        }

		public override bool GetAllowsCloudSave()
		{
			// Returning false keeps theme data on the device only.
			return false;
		}

		public override void AddKeys (Dictionary<string, BucketBase> keyBucketDict)
        {   
			base.AddKeys (keyBucketDict);

            // Dictionary.Add throws on a key another bucket already registered, so these two keys
            // must be unique across buckets.
            keyBucketDict.Add (CURRENT_THEME_SAVE_DATA, this);
            keyBucketDict.Add (LAST_INV_ITEM_UNLOCKED_CLIENT_ID, this);
        }
	}
}
