/*
 * Returns a stored identifier, creating and saving it on the first call.
 */
using UnityEngine;

namespace Core.Utils
{
	public static class VendorId
	{
		public static string get()
		{
			string vendorId = SaveDataManager.GetString("vendor_id", null);
			if(vendorId == null)
			{
				// Without a device id, the time plus a random value is hashed instead.
				if(SystemInfo.deviceUniqueIdentifier == "n/a")
				{
					float random = Random.value;
					vendorId = "com.example.wanted:" + (Date.GetEpochTimeMills() + random.ToString()).CalculateMD5Hash();
				}
				else
				{
					vendorId = SystemInfo.deviceUniqueIdentifier.CalculateMD5Hash();
				}
				SaveDataManager.SetString("vendor_id", vendorId);
			}
			return vendorId;
		}
	}
}
