/*
 * Lookups come from a flat JSON object of key-to-text pairs, loaded once from a Resources text
 * asset, either on an explicit Initialize or on the first Get; a null key answers an empty string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Localisation
{
	/// <summary>
	/// Localised strings by key, read from the strings data file. A key without a string comes
	/// back as the key itself.
	/// </summary>
	public static class TextManager
	{
		#region constants
		private const string STRINGS_PATH = "Localisation/Strings";
		#endregion

		#region private fields
		private static Dictionary<string, string> s_strings;
		#endregion

		#region public methods
		public static void Initialize()
		{
			s_strings = new Dictionary<string, string>();

			TextAsset asset = Resources.Load<TextAsset>(STRINGS_PATH);
			// No asset, or text whose top level is not a JSON object, leaves data null; the
			// dictionary then stays empty but non-null, so Get never loads again and answers every
			// key with the key itself.
			Hashtable data = asset != null ? JSON.JsonDecode(asset.text) as Hashtable : null;

			if (data == null)
			{
				UnityEngine.Debug.LogError("TextManager: no strings at " + STRINGS_PATH);
				return;
			}

			foreach (DictionaryEntry entry in data)
			{
				// A value that is not a JSON string, such as the number 3, is stored as null, and
				// Get then treats that key as missing.
				s_strings[(string)entry.Key] = entry.Value as string;
			}
		}

		public static string Get(string key)
		{
			if (s_strings == null)
			{
				Initialize();
			}

			if (key == null)
			{
				return string.Empty;
			}

			string text;
			if (s_strings.TryGetValue(key, out text) && text != null)
			{
				return text;
			}

			UnityEngine.Debug.LogWarning("TextManager: no string for key " + key);
			return key;
		}
		#endregion
	}
}
