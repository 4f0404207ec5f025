using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;

namespace Evrario
{
	/// <summary>
	/// A typed object read from the server's JSON. Subclasses tie each JSON key to a field in
	/// AddMappings; FromHashtable fills the fields and GenerateHashTable gives them back. The
	/// mappings are built once per type, on first use or, after SetAllMappingsShouldNowBeCreated
	/// (true), for every type at once.
	/// </summary>
	[Serializable]
	public abstract class ServerObjectBase
	{
		#region types
		private class Mapping
		{
			public string key;
			public MemberInfo member;
			public Type type;
			public bool isServerField;
		}
		#endregion

		#region private fields
		private static readonly Dictionary<Type, List<Mapping>> s_mappingsByType = new Dictionary<Type, List<Mapping>>();

		/// <summary>
		/// Only set while this object's AddMappings runs to build its type's table.
		/// </summary>
		[NonSerialized]
		private List<Mapping> m_collecting;
		#endregion

		#region public static methods
		/// <summary>
		/// With true, the mapping tables of every server object type are built now instead of on
		/// first use.
		/// </summary>
		public static void SetAllMappingsShouldNowBeCreated(bool shouldBeCreated)
		{
			if (!shouldBeCreated)
			{
				return;
			}

			foreach (Type type in typeof(ServerObjectBase).Assembly.GetTypes())
			{
				if (type.IsAbstract || type.ContainsGenericParameters || !typeof(ServerObjectBase).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
				{
					continue;
				}

				try
				{
					GetMappings(type, null);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogError("ServerObjectBase: cannot build the mappings of " + type.FullName + ": " + e.Message);
				}
			}
		}

		public static T Create<T>(Hashtable data) where T : ServerObjectBase, new()
		{
			T obj = new T();
			obj.FromHashtable(data);
			return obj;
		}

		public static ServerObjectBase Create(Type type, Hashtable data)
		{
			ServerObjectBase obj = (ServerObjectBase)Activator.CreateInstance(type);
			obj.FromHashtable(data);
			return obj;
		}
		#endregion

		#region public methods
		/// <summary>
		/// Sets every mapped field whose key is in data. Absent keys leave the field as it is.
		/// </summary>
		public void FromHashtable(Hashtable data)
		{
			if (data == null)
			{
				return;
			}

			foreach (Mapping mapping in GetMappings(GetType(), this))
			{
				if (!data.ContainsKey(mapping.key))
				{
					continue;
				}

				bool ok;
				object value = ConvertValue(data[mapping.key], mapping.type, out ok);
				if (ok)
				{
					SetMemberValue(mapping.member, value);
				}
			}
		}

		/// <summary>
		/// The mapped fields as a Hashtable (nested objects as Hashtables, arrays as ArrayLists).
		/// With serverFieldsOnly, only the mappings added with true as their third argument.
		/// </summary>
		public Hashtable GenerateHashTable(bool serverFieldsOnly = false)
		{
			Hashtable table = new Hashtable();

			foreach (Mapping mapping in GetMappings(GetType(), this))
			{
				if (serverFieldsOnly && !mapping.isServerField)
				{
					continue;
				}

				object value = ToHashValue(GetMemberValue(mapping.member), serverFieldsOnly);

				// Two fields may share a key; a null one does not hide the other's value.
				if (value != null || !table.ContainsKey(mapping.key))
				{
					table[mapping.key] = value;
				}
			}

			return table;
		}

		/// <summary>
		/// Whether this object should replace the other one. A plain object has no version, so it
		/// always does.
		/// </summary>
		public virtual bool IsNewer(ServerObjectBase serverObjectBase)
		{
			return true;
		}
		#endregion

		#region protected methods
		protected abstract void AddMappings();

		/// <summary>
		/// Ties a JSON key to the field the expression reads, e.g. AddMapping("name", () => name).
		/// isServerField marks the fields GenerateHashTable(true) sends to the server.
		/// </summary>
		protected void AddMapping<T>(string key, Expression<Func<T>> field, bool isServerField = true)
		{
			if (m_collecting == null)
			{
				return;
			}

			Expression body = field.Body;
			while (body is UnaryExpression)
			{
				body = ((UnaryExpression)body).Operand;
			}

			MemberExpression memberExpression = body as MemberExpression;
			if (memberExpression == null)
			{
				throw new ArgumentException("AddMapping needs a field or property: " + key);
			}

			MemberInfo member = memberExpression.Member;
			Type type = member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;

			m_collecting.Add(new Mapping { key = key, member = member, type = type, isServerField = isServerField });
		}
		#endregion

		#region private methods
		private static List<Mapping> GetMappings(Type type, ServerObjectBase instance)
		{
			List<Mapping> mappings;
			if (s_mappingsByType.TryGetValue(type, out mappings))
			{
				return mappings;
			}

			if (instance == null)
			{
				instance = (ServerObjectBase)Activator.CreateInstance(type);
			}

			mappings = new List<Mapping>();
			instance.m_collecting = mappings;
			try
			{
				instance.AddMappings();
			}
			finally
			{
				instance.m_collecting = null;
			}

			s_mappingsByType[type] = mappings;
			return mappings;
		}

		private void SetMemberValue(MemberInfo member, object value)
		{
			if (member is FieldInfo)
			{
				((FieldInfo)member).SetValue(this, value);
			}
			else
			{
				((PropertyInfo)member).SetValue(this, value);
			}
		}

		private object GetMemberValue(MemberInfo member)
		{
			if (member is FieldInfo)
			{
				return ((FieldInfo)member).GetValue(this);
			}

			return ((PropertyInfo)member).GetValue(this);
		}

		/// <summary>
		/// Turns a decoded JSON value into the field's type. ok is false when it cannot.
		/// </summary>
		private static object ConvertValue(object raw, Type type, out bool ok)
		{
			ok = true;

			if (raw == null)
			{
				ok = !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
				return null;
			}

			Type underlyingType = Nullable.GetUnderlyingType(type);
			if (underlyingType != null)
			{
				type = underlyingType;
			}

			try
			{
				if (type == typeof(object) || (type.IsInstanceOfType(raw) && !(raw is IDictionary) && !(raw is IList)))
				{
					return raw;
				}

				if (type == typeof(string))
				{
					return Convert.ToString(raw, CultureInfo.InvariantCulture);
				}

				if (type == typeof(bool))
				{
					if (raw is string)
					{
						return bool.Parse((string)raw);
					}
					return Convert.ToDouble(raw, CultureInfo.InvariantCulture) != 0;
				}

				if (type.IsEnum)
				{
					if (raw is string)
					{
						return Enum.Parse(type, (string)raw, true);
					}
					return Enum.ToObject(type, Convert.ToInt64(raw, CultureInfo.InvariantCulture));
				}

				if (type.IsPrimitive || type == typeof(decimal))
				{
					return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
				}

				if (typeof(ServerObjectBase).IsAssignableFrom(type))
				{
					Hashtable table = raw as Hashtable;
					if (table == null)
					{
						ok = false;
						return null;
					}
					return Create(type, table);
				}

				if (type == typeof(Hashtable))
				{
					return raw is Hashtable ? raw : (raw is IDictionary ? new Hashtable((IDictionary)raw) : Fail(out ok));
				}

				if (type.IsArray)
				{
					IList list = raw as IList;
					if (list == null)
					{
						return Fail(out ok);
					}

					Type elementType = type.GetElementType();
					Array array = Array.CreateInstance(elementType, list.Count);
					for (int i = 0; i < list.Count; i++)
					{
						bool elementOk;
						object element = ConvertValue(list[i], elementType, out elementOk);
						if (elementOk)
						{
							array.SetValue(element, i);
						}
					}
					return array;
				}

				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				{
					IList list = raw as IList;
					if (list == null)
					{
						return Fail(out ok);
					}

					Type elementType = type.GetGenericArguments()[0];
					IList result = (IList)Activator.CreateInstance(type);
					for (int i = 0; i < list.Count; i++)
					{
						bool elementOk;
						object element = ConvertValue(list[i], elementType, out elementOk);
						result.Add(elementOk ? element : null);
					}
					return result;
				}

				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
				{
					IDictionary source = raw as IDictionary;
					if (source == null)
					{
						return Fail(out ok);
					}

					Type[] arguments = type.GetGenericArguments();
					IDictionary result = (IDictionary)Activator.CreateInstance(type);
					foreach (DictionaryEntry entry in source)
					{
						bool keyOk;
						bool valueOk;
						object key = ConvertValue(entry.Key, arguments[0], out keyOk);
						object value = ConvertValue(entry.Value, arguments[1], out valueOk);
						if (keyOk && valueOk && key != null)
						{
							result[key] = value;
						}
					}
					return result;
				}
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
			{
				return Fail(out ok);
			}

			return Fail(out ok);
		}

		private static object Fail(out bool ok)
		{
			ok = false;
			return null;
		}

		private static object ToHashValue(object value, bool serverFieldsOnly)
		{
			if (value == null || value is string)
			{
				return value;
			}

			if (value is ServerObjectBase)
			{
				return ((ServerObjectBase)value).GenerateHashTable(serverFieldsOnly);
			}

			if (value is IDictionary)
			{
				Hashtable table = new Hashtable();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					table[entry.Key] = ToHashValue(entry.Value, serverFieldsOnly);
				}
				return table;
			}

			if (value is IEnumerable)
			{
				ArrayList list = new ArrayList();
				foreach (object item in (IEnumerable)value)
				{
					list.Add(ToHashValue(item, serverFieldsOnly));
				}
				return list;
			}

			return value;
		}
		#endregion
	}
}
