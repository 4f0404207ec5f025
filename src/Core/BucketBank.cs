/*
 * Declares the bucket for bank-currency data: it registers its two keys in a shared key-to-bucket
 * dictionary, and when server data arrives it first lets the base class handle it and then runs
 * CompareKeysGreater on the amount key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    public class BucketBank : BucketBase
    {
        private const string BUCKET_KEY = "BUCKET_BANK";


        public const string BANK_CURRENCY_AMMOUNT = "bank_currency_ammount";
        /// <summary>
        /// If the player registers via the gift, this stores what was their source of the invite here.
        /// </summary>
        public const string BANK_CURRENCY_GIFT_REGISTRATION = "bank_currency_gift_registration";


        public override string GetBucketKey()
        {
            return BUCKET_KEY;
        }

        public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
        {
            base.AddKeys(keyBucketDict);

            // Dictionary.Add throws ArgumentException when the key already exists, so each key
            // here must be registered by only one bucket.
            keyBucketDict.Add(BANK_CURRENCY_AMMOUNT, this);
            keyBucketDict.Add(BANK_CURRENCY_GIFT_REGISTRATION, this);
        }

        public override void HandleBucketServerData(Hashtable data)
        {
            base.HandleBucketServerData(data);

            HandleServerData(data);
        }

        private void HandleServerData(Hashtable data)
        {
            // The loop body runs once, with i = 0, so the only call passes "0" as the third
            // argument.
            for (var i = 0; i < 1; i++)
                CompareKeysGreater(data, BANK_CURRENCY_AMMOUNT, i.ToString());
        }
    }
}
