/*
 * Save-data bucket keyed BUCKET_MISSION that claims the current quest index key and opts out of
 * cloud save.
 */
using System.Collections.Generic;

namespace Core
{
	public class BucketMission : BucketBase
    {    
    	#region constants
    	private const string BUCKET_KEY = "BUCKET_MISSION";

        public const string CURRENT_QUEST_INDEX = "current_quest_index";
        #endregion

		public override string GetBucketKey ()
        {
            return BUCKET_KEY;
        }

		public override void AddKeys (Dictionary<string, BucketBase> keyBucketDict)
        {   
			base.AddKeys (keyBucketDict);

            // Dictionary.Add throws if another bucket already claimed this key, so each key can
            // belong to only one bucket.
            keyBucketDict.Add (CURRENT_QUEST_INDEX, this);
        }

		public override bool GetAllowsCloudSave ()
        {
            return false;
		}
	}
}
