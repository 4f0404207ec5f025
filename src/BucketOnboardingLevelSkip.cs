/*
 * Registers this bucket in a shared key-to-bucket dictionary under two extra keys, after the base
 * registration, so lookups for either key resolve to this bucket.
 */
using System.Collections.Generic;
using UnityEngine;

public class BucketOnboardingLevelSkip : BucketBase
{
    private const string BUCKET_KEY = "BUCKET_ONBOARDING_LEVEL_SKIP";

    public const string DIFFICULTY_ADJUSTED_LEVEL_OFFSET = "DIFFICULTY_ADJUSTED_LEVEL_OFFSET";
    public const string CURRENT_LEVEL_FAILS = "CURRENT_LEVEL_FAILS";

    public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
        base.AddKeys(keyBucketDict);

        // Dictionary.Add throws if a key already exists, so no other bucket may register these
        // keys.
        keyBucketDict.Add(DIFFICULTY_ADJUSTED_LEVEL_OFFSET, this);
        keyBucketDict.Add(CURRENT_LEVEL_FAILS, this);
    }

    public override string GetBucketKey()
    {
        return BUCKET_KEY;
    }
}
