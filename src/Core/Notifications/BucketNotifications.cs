/*
 * Registers this bucket under one extra lookup key after the base keys, and reports its own bucket
 * key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.Notifications
{
    public class BucketNotifications : BucketBase
    {
        private const string BUCKET_KEY = "NOTIFICATIONS";
        public const string LOCAL_NOTIFICATIONS = "local_notifications";

        public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
        {
            base.AddKeys(keyBucketDict);
            // Dictionary.Add throws if this key is already present.
            keyBucketDict.Add(LOCAL_NOTIFICATIONS, this);
        }

        public override string GetBucketKey()
        {
            return BUCKET_KEY;
        }
    }
}
