using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A group of saved values kept together under one bucket key. SaveDataManager routes each key
/// to the bucket that registered it in AddKeys; a value with a sub-key is stored under key +
/// subKey. Subclasses name the bucket, register keys, choose cloud saving and merge server data.
/// </summary>
public abstract class BucketBase
{
	#region protected fields
	protected Hashtable m_data = new Hashtable();
	#endregion

	#region private fields
	private bool m_isDirty;
	private bool m_isServerDirty;
	#endregion

	#region public methods
	public abstract string GetBucketKey();

	/// <summary>
	/// Registers this bucket's keys. The base bucket has none.
	/// </summary>
	public virtual void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
	{
	}

	/// <summary>
	/// Whether this bucket may be sent to the server. True unless a bucket says otherwise.
	/// </summary>
	public virtual bool GetAllowsCloudSave()
	{
		return true;
	}

	/// <summary>
	/// Merges the server's copy of this bucket: keys this device does not have are taken from
	/// it. Subclasses add their own rules (CompareKeysGreater) for keys both sides have.
	/// </summary>
	public virtual void HandleBucketServerData(Hashtable data)
	{
		if (data == null)
		{
			return;
		}

		foreach (DictionaryEntry entry in data)
		{
			string key = entry.Key as string;
			if (key != null && !m_data.ContainsKey(key) && entry.Value != null)
			{
				m_data[key] = entry.Value;
				m_isDirty = true;
			}
		}
	}

	/// <summary>
	/// Moves keys this bucket no longer owns into other buckets. Runs once after loading.
	/// </summary>
	public virtual void TransferAnyKeysToAnotherBucket()
	{
	}

	public void DeleteKey(string key)
	{
		if (m_data.ContainsKey(key))
		{
			m_data.Remove(key);
			MarkChanged();
		}
	}
	#endregion

	#region protected methods
	/// <summary>
	/// Keeps the greater of this device's and the server's number under key + subKey.
	/// </summary>
	protected void CompareKeysGreater(Hashtable data, string key, string subKey)
	{
		string fullKey = key + subKey;

		if (data == null || !data.ContainsKey(fullKey) || data[fullKey] == null)
		{
			return;
		}

		object serverValue = data[fullKey];
		if (!m_data.ContainsKey(fullKey) || Convert.ToDouble(serverValue) > Convert.ToDouble(m_data[fullKey]))
		{
			// The stored type stays what the local code wrote (an int stays an int).
			object localValue = m_data[fullKey];
			m_data[fullKey] = localValue != null ? Convert.ChangeType(serverValue, localValue.GetType()) : serverValue;
			m_isDirty = true;
		}
	}
	#endregion

	#region internal methods (SaveDataManager)
	internal Hashtable GetData()
	{
		return m_data;
	}

	internal void SetData(Hashtable data)
	{
		m_data = data ?? new Hashtable();
	}

	internal bool HasValue(string key)
	{
		return m_data.ContainsKey(key);
	}

	internal object GetValue(string key)
	{
		return m_data[key];
	}

	internal void SetValue(string key, object value)
	{
		m_data[key] = value;
		MarkChanged();
	}

	internal bool IsDirty
	{
		get { return m_isDirty; }
		set { m_isDirty = value; }
	}

	internal bool IsServerDirty
	{
		get { return m_isServerDirty; }
		set { m_isServerDirty = value; }
	}
	#endregion

	#region private methods
	private void MarkChanged()
	{
		m_isDirty = true;
		m_isServerDirty = true;
	}
	#endregion
}
