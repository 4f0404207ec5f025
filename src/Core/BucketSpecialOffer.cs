/*
 * Declares the special-offer bucket, which reports that it does not allow cloud save and registers
 * nine keys in the shared key-to-bucket dictionary. Five of those keys are public and track when
 * the offer was last shown and how often it has been repeated. The other four are private, and
 * TransferAnyKeysToAnotherBucket moves each of them, when present, to a SaveDataManager entry
 * whose name is prefixed with "stats_", then deletes it from this bucket.
 */
using System.Collections.Generic;

namespace Core
{
    /// <summary>
    /// Used to track the keys of GetGameSavedValue.
    /// These parameters will be used by GetGameSavedValue.
    /// </summary>
    public class BucketSpecialOffer : BucketBase
    {
        private const string BUCKET_KEY = "BUCKET_SPECIAL_OFFER";


        private const string SESSION_COUNT = "session_count";
        private const string BOOT_COUNT = "boot_count";
        private const string INSTALL_TIME = "install_time";
        private const string SESSION_START_TIME = "session_start_time";


        public const string LAST_OFFER_TIME = "last_offer_time";


        public const string REPEAT_COOLDOWN_BOOTS_AT_LAST_SHOWN = "repeat_cooldown_boots_at_last_shown";
        public const string REPEAT_COOLDOWN_SESSIONS_AT_LAST_SHOWN = "repeat_cooldown_sessions_at_last_shown";
        public const string REPEAT_COOLDOWN_LAST_SHOWN_TIME = "repeat_cooldown_last_shown_time";

        public const string REPEAT_SHOWN_COUNT = "repeat_shown_count";


        public override string GetBucketKey()
        {
            return BUCKET_KEY;
        }

        /// <summary>
        /// Returning false marks this bucket's data as not allowed in cloud save.
        /// </summary>
        public override bool GetAllowsCloudSave()
        {
            return false;
        }

        public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
        {
            base.AddKeys(keyBucketDict);

            // The private keys are registered as well, so they still map to this bucket until the
            // transfer below removes them.
            keyBucketDict.Add(SESSION_COUNT, this);
            keyBucketDict.Add(BOOT_COUNT, this);
            keyBucketDict.Add(INSTALL_TIME, this);
            keyBucketDict.Add(SESSION_START_TIME, this);
            keyBucketDict.Add(LAST_OFFER_TIME, this);
            keyBucketDict.Add(REPEAT_COOLDOWN_BOOTS_AT_LAST_SHOWN, this);
            keyBucketDict.Add(REPEAT_COOLDOWN_SESSIONS_AT_LAST_SHOWN, this);
            keyBucketDict.Add(REPEAT_COOLDOWN_LAST_SHOWN_TIME, this);
            keyBucketDict.Add(REPEAT_SHOWN_COUNT, this);
        }

        public override void TransferAnyKeysToAnotherBucket()
        {
            base.TransferAnyKeysToAnotherBucket();

            // The stored value must be a boxed int, or the unboxing cast throws
            // InvalidCastException.
            if (m_data.ContainsKey(SESSION_COUNT))
            {
                Utils.SaveDataManager.SetInt("stats_session_count", (int)m_data[SESSION_COUNT]);
                DeleteKey(SESSION_COUNT);
            }

            if (m_data.ContainsKey(BOOT_COUNT))
            {
                Utils.SaveDataManager.SetInt("stats_boot_count", (int)m_data[BOOT_COUNT]);
                DeleteKey(BOOT_COUNT);
            }

            if (m_data.ContainsKey(INSTALL_TIME))
            {
                // Unlike the counts above, this value is read from SaveDataManager under the same
                // key rather than from m_data, and it falls back to 0 when no value is stored
                // there.
                long value = Utils.SaveDataManager.GetLong(INSTALL_TIME, 0L);
                Utils.SaveDataManager.SetLong("stats_install_time", value);
                DeleteKey(INSTALL_TIME);
            }

            if (m_data.ContainsKey(SESSION_START_TIME))
            {
                long value = Utils.SaveDataManager.GetLong(SESSION_START_TIME, 0L);
                Utils.SaveDataManager.SetLong("stats_session_start_time", value);
                DeleteKey(SESSION_START_TIME);
            }
        }
    }
}
