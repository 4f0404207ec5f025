/*
 * Typed game values are kept as untyped entries in a fixed list of buckets, each saved as one JSON
 * file. Init builds the buckets and hands each the shared key-to-bucket map in AddKeys. It reads
 * each bucket's file, then runs a second pass of key transfers, and then writes any bucket left
 * dirty. The static Get/Set helpers send a key through that map, append the sub-key, and read or
 * write the chosen bucket; every set writes that bucket's file at once. Cloud buckets are pushed
 * to GameStorage on Save(true) and on pause, and are pulled once when CanUseServer first allows
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Core.Notifications;
using Evrario;
using LanneVik;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// Keeps the game's saved values in buckets. A key belongs to the bucket that registered it in
	/// AddKeys, any other key to the default bucket; a sub-key is appended to the key. Each bucket
	/// is a JSON file under persistentDataPath, written when one of its values changes, and read
	/// back at the next start. Buckets that allow cloud saving go to the server (GameStorage) when
	/// the game settings say so.
	/// </summary>
	public class SaveDataManager : MonoSingleton<SaveDataManager>
	{
		#region constants
		private const string SAVE_FOLDER = "SaveData";
		private const string FILE_EXTENSION = ".json";
		#endregion

		#region types
		/// <summary>
		/// Holds every key no other bucket registered.
		/// </summary>
		private class BucketDefault : BucketBase
		{
			private const string BUCKET_KEY = "BUCKET_DEFAULT";

			public override string GetBucketKey()
			{
				return BUCKET_KEY;
			}
		}
		#endregion

		#region private fields
		/// <summary>
		/// Looked up with the key alone, never with its sub-key, so every sub-key of a registered
		/// key lands in that key's bucket.
		/// </summary>
		private Dictionary<string, BucketBase> m_keyBucketDict = new Dictionary<string, BucketBase>();
		private List<BucketBase> m_buckets = new List<BucketBase>();
		/// <summary>
		/// Also the last entry of m_buckets, so it is read, written and offered to the server like
		/// the named buckets.
		/// </summary>
		private BucketBase m_defaultBucket;
		/// <summary>
		/// Set before the load calls go out, so the server load runs at most once per instance,
		/// even when every answer fails or is empty.
		/// </summary>
		private bool m_serverLoadRequested;
		#endregion

		#region MonoBehaviour Functions
		protected override void Init()
		{
			m_defaultBucket = new BucketDefault();

			m_buckets.Add(new Core.BucketBank());
			m_buckets.Add(new Core.BucketHaptic());
			m_buckets.Add(new Core.BucketMission());
			m_buckets.Add(new Core.BucketPalette());
			m_buckets.Add(new Core.BucketProducts());
			m_buckets.Add(new Core.BucketSpecialOffer());
			m_buckets.Add(new Core.BucketThemeManager());
			m_buckets.Add(new BucketNotifications());
			m_buckets.Add(new BucketOnboardingLevelSkip());
			m_buckets.Add(m_defaultBucket);

			foreach (BucketBase bucket in m_buckets)
			{
				bucket.AddKeys(m_keyBucketDict);
				ReadBucket(bucket);
			}

			// Transfers start only after every bucket has been read from disk; any bucket left
			// dirty by the reads or the transfers is written by WriteChangedBuckets below.
			foreach (BucketBase bucket in m_buckets)
			{
				bucket.TransferAnyKeysToAnotherBucket();
			}

			WriteChangedBuckets();
		}

		/// <summary>
		/// The server's copy is asked for once, as soon as the settings allow it and a player is
		/// signed in; both may come after the start.
		/// </summary>
		protected override void Update()
		{
			base.Update();

			if (!m_serverLoadRequested && CanUseServer())
			{
				m_serverLoadRequested = true;
				LoadBucketsFromServer();
			}
		}

		private void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				// The bucket saves go on the wire now: the app may be ended in the background.
				Save(true);
				Server.Instance.FlushQueue();
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// Writes every changed bucket to disk; with sendToServer, also sends the changed cloud
		/// buckets to the server when the settings allow it.
		/// </summary>
		public void Save(bool sendToServer)
		{
			// Disk writes happen even when sendToServer is false; SendBucketsToServer checks
			// CanUseServer itself, so Save(true) while signed out only writes locally.
			WriteChangedBuckets();

			if (sendToServer)
			{
				SendBucketsToServer();
			}
		}
		#endregion

		#region public static methods
		public static bool GetBool(string key, bool defaultValue)
		{
			return GetBool(key, null, defaultValue);
		}

		public static bool GetBool(string key, string subKey, bool defaultValue)
		{
			object value = Instance.GetValue(key, subKey);
			// A missing value gives defaultValue; otherwise Convert also accepts numbers (nonzero
			// is true) and the strings "True"/"False", and throws on any other string.
			return value == null ? defaultValue : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
		}

		public static void SetBool(string key, bool value)
		{
			SetBool(key, null, value);
		}

		public static void SetBool(string key, string subKey, bool value)
		{
			Instance.SetValue(key, subKey, value);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return GetInt(key, null, defaultValue);
		}

		public static int GetInt(string key, string subKey, int defaultValue)
		{
			object value = Instance.GetValue(key, subKey);
			return value == null ? defaultValue : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public static void SetInt(string key, int value)
		{
			SetInt(key, null, value);
		}

		public static void SetInt(string key, string subKey, int value)
		{
			Instance.SetValue(key, subKey, value);
		}

		public static long GetLong(string key, long defaultValue)
		{
			return GetLong(key, null, defaultValue);
		}

		public static long GetLong(string key, string subKey, long defaultValue)
		{
			object value = Instance.GetValue(key, subKey);
			// After a reload, JSON gives small whole numbers back as int, so a saved long 5 reads
			// back as int 5 and Convert widens it to 5L. A saved value beyond the int range comes
			// back as long, and GetInt on it throws OverflowException.
			return value == null ? defaultValue : Convert.ToInt64(value, CultureInfo.InvariantCulture);
		}

		public static void SetLong(string key, long value)
		{
			SetLong(key, null, value);
		}

		public static void SetLong(string key, string subKey, long value)
		{
			Instance.SetValue(key, subKey, value);
		}

		public static string GetString(string key, string defaultValue)
		{
			return GetString(key, null, defaultValue);
		}

		public static string GetString(string key, string subKey, string defaultValue)
		{
			object value = Instance.GetValue(key, subKey);
			// Any stored type becomes text with the invariant culture, e.g. a stored double 1.5
			// gives "1.5", so reading a number or bool as a string does not throw.
			return value == null ? defaultValue : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static void SetString(string key, string value)
		{
			SetString(key, null, value);
		}

		public static void SetString(string key, string subKey, string value)
		{
			Instance.SetValue(key, subKey, value);
		}

		public static void DeleteKey(string key)
		{
			DeleteKey(key, null);
		}

		public static void DeleteKey(string key, string subKey)
		{
			SaveDataManager manager = Instance;
			BucketBase bucket = manager.GetBucketForKey(key);
			// The bucket is chosen by the key alone and the entry by key plus sub-key, matching
			// SetValue. Only dirty buckets are then written, so the deletion reaches disk only if
			// it marked the bucket dirty.
			bucket.DeleteKey(key + subKey);
			manager.WriteChangedBuckets();
		}
		#endregion

		#region private methods
		private BucketBase GetBucketForKey(string key)
		{
			BucketBase bucket;
			// A null key goes to the default bucket; with a null key the stored name is just the
			// sub-key, because string concatenation treats null as empty.
			if (key != null && m_keyBucketDict.TryGetValue(key, out bucket))
			{
				return bucket;
			}

			return m_defaultBucket;
		}

		private object GetValue(string key, string subKey)
		{
			BucketBase bucket = GetBucketForKey(key);
			// There is no separator, so key "A1" with sub-key "B" and key "A" with sub-key "1B"
			// both give "A1B"; they collide whenever both keys route to the same bucket.
			string fullKey = key + subKey;

			// HasValue is checked first so that an absent key gives null, which the typed getters
			// turn into their default.
			return bucket.HasValue(fullKey) ? bucket.GetValue(fullKey) : null;
		}

		private void SetValue(string key, string subKey, object value)
		{
			BucketBase bucket = GetBucketForKey(key);
			bucket.SetValue(key + subKey, value);
			// The whole bucket file is rewritten on every set, whether or not the value changed.
			WriteBucket(bucket);
		}

		private static string GetBucketPath(BucketBase bucket)
		{
			// Example: a bucket key of BUCKET_DEFAULT gives
			// persistentDataPath/SaveData/BUCKET_DEFAULT.json.
			return Path.Combine(Application.persistentDataPath, SAVE_FOLDER, bucket.GetBucketKey() + FILE_EXTENSION);
		}

		private void ReadBucket(BucketBase bucket)
		{
			string path = GetBucketPath(bucket);
			if (!File.Exists(path))
			{
				return;
			}

			// A file that is not a JSON object, such as a truncated one, is logged and skipped
			// without throwing; the bucket keeps its constructed state until its next write
			// replaces the file.
			Hashtable data = JSON.JsonDecode(File.ReadAllText(path)) as Hashtable;
			if (data == null)
			{
				Debug.LogWarning("SaveDataManager: unreadable bucket file " + path);
				return;
			}

			bucket.SetData(data);
		}

		private void WriteBucket(BucketBase bucket)
		{
			string path = GetBucketPath(bucket);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JSON.JsonEncode(bucket.GetData()));
			// The flag is cleared only after the write returns, so if WriteAllText throws, the
			// bucket stays dirty for the next WriteChangedBuckets.
			bucket.IsDirty = false;
		}

		private void WriteChangedBuckets()
		{
			foreach (BucketBase bucket in m_buckets)
			{
				if (bucket.IsDirty)
				{
					WriteBucket(bucket);
				}
			}
		}

		private static bool CanUseServer()
		{
			GameSettings settings = GameSettingsManager.Instance.GetGameSettings();
			// The checks short-circuit, so with no settings Server.Instance is never touched;
			// being signed in is judged only by a non-empty authPlayerId.
			if (settings == null || settings.saveDataManagerSettings == null || !settings.saveDataManagerSettings.sendDataToServer)
			{
				return false;
			}

			return !string.IsNullOrEmpty(Server.Instance.AuthDetails.authPlayerId);
		}

		private void SendBucketsToServer()
		{
			if (!CanUseServer())
			{
				return;
			}

			foreach (BucketBase bucket in m_buckets)
			{
				if (!bucket.GetAllowsCloudSave() || !bucket.IsServerDirty)
				{
					continue;
				}

				// The flag is cleared before the call and set again in the error callback, so a
				// failed send is retried by a later Save(true); success needs no action.
				bucket.IsServerDirty = false;

				// The bucket data is copied into a new Hashtable at its top level only, so nested
				// tables are still shared with the bucket.
				SysaLia.GameStorage.StorageSaveOptions options = new SysaLia.GameStorage.StorageSaveOptions(new Hashtable(bucket.GetData()), bucket.GetBucketKey());
				SysaLia.GameStorage.SavePlayerGameStorage(options, error => { bucket.IsServerDirty = true; }, response => { });
			}
		}

		private void LoadBucketsFromServer()
		{
			foreach (BucketBase bucket in m_buckets)
			{
				if (!bucket.GetAllowsCloudSave())
				{
					continue;
				}

				SysaLia.GameStorage.StorageLoadOptions options = new SysaLia.GameStorage.StorageLoadOptions(bucket.GetBucketKey());
				// Load errors are dropped and, because m_serverLoadRequested stays set, never
				// retried; answers are handled per bucket as they arrive, in any order.
				SysaLia.GameStorage.LoadPlayerGameStorage(options, error => { }, handler => HandleServerBucket(bucket, handler));
			}
		}

		private void HandleServerBucket(BucketBase bucket, ResponseObjectHandler handler)
		{
			// Only the first hit is used; no answer, no hits, or a hit without data leaves the
			// local bucket as it is.
			if (handler == null || handler.GetNumHits() == 0)
			{
				return;
			}

			LanneVik.GameStorage storage = handler.GetHitFromIndex<LanneVik.GameStorage>(0);
			if (storage == null || storage.data == null)
			{
				return;
			}

			// The bucket decides how the server data merges with its own; whatever that leaves
			// dirty is then written to disk.
			bucket.HandleBucketServerData(storage.data);
			WriteChangedBuckets();
		}
		#endregion
	}
}
