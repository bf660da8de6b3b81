using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads the config tables: CSV text assets "Data/&lt;name&gt;" whose header row names the public fields
/// (or settable properties) of the row class, one record per row. A value is parsed by its member's type;
/// an empty cell leaves the member at its default.
/// </summary>
public static class DataReader
{
	private const string DATA_PATH = "Data/";

	public static List<T> LoadImportData<T>(string name) where T : new()
	{
		List<T> result = new List<T>();

		TextAsset asset = Resources.Load<TextAsset>(DATA_PATH + name);
		if (asset == null)
		{
			Debug.LogError("DataReader: table not found: " + DATA_PATH + name);
			return result;
		}

		List<List<string>> rows = ParseCsv(asset.text);
		if (rows.Count == 0)
		{
			return result;
		}

		List<string> header = rows[0];
		MemberInfo[] members = new MemberInfo[header.Count];
		for (int c = 0; c < header.Count; c++)
		{
			members[c] = FindMember(typeof(T), header[c]);
			if (members[c] == null && header[c].Length > 0)
			{
				Debug.LogWarning(string.Format("DataReader: {0} has no member '{1}' ({2})", typeof(T).Name, header[c], name));
			}
		}

		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			T record = new T();
			for (int c = 0; c < members.Length && c < row.Count; c++)
			{
				if (members[c] == null || row[c].Length == 0)
				{
					continue;
				}
				try
				{
					SetValue(record, members[c], ParseValue(row[c], MemberType(members[c])));
				}
				catch (Exception e)
				{
					Debug.LogError(string.Format("DataReader: {0} row {1}, {2} = '{3}': {4}", name, r + 1, header[c], row[c], e.Message));
				}
			}
			result.Add(record);
		}
		return result;
	}

	public static Dictionary<K, T> LoadTable<K, T>(string name, string keyField) where T : new()
	{
		Dictionary<K, T> table = new Dictionary<K, T>();
		MemberInfo keyMember = FindMember(typeof(T), keyField);
		foreach (T record in LoadImportData<T>(name))
		{
			K key = ToKey<K>(GetValue(record, keyMember));
			if (table.ContainsKey(key))
			{
				Debug.LogWarning(string.Format("DataReader: {0} repeats key {1} = {2}", name, keyField, key));
			}
			table[key] = record;
		}
		return table;
	}

	public static Dictionary<K, List<T>> LoadTableList<K, T>(string name, string keyField) where T : new()
	{
		Dictionary<K, List<T>> table = new Dictionary<K, List<T>>();
		MemberInfo keyMember = FindMember(typeof(T), keyField);
		foreach (T record in LoadImportData<T>(name))
		{
			K key = ToKey<K>(GetValue(record, keyMember));
			List<T> list;
			if (!table.TryGetValue(key, out list))
			{
				list = new List<T>();
				table.Add(key, list);
			}
			list.Add(record);
		}
		return table;
	}

	private static MemberInfo FindMember(Type type, string name)
	{
		FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
		if (field != null)
		{
			return field;
		}
		PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
		if (property != null && property.GetSetMethod() != null)
		{
			return property;
		}
		return null;
	}

	private static Type MemberType(MemberInfo member)
	{
		FieldInfo field = member as FieldInfo;
		return field != null ? field.FieldType : ((PropertyInfo)member).PropertyType;
	}

	private static object GetValue(object record, MemberInfo member)
	{
		FieldInfo field = member as FieldInfo;
		return field != null ? field.GetValue(record) : ((PropertyInfo)member).GetValue(record, null);
	}

	private static void SetValue(object record, MemberInfo member, object value)
	{
		FieldInfo field = member as FieldInfo;
		if (field != null)
		{
			field.SetValue(record, value);
		}
		else
		{
			((PropertyInfo)member).SetValue(record, value, null);
		}
	}

	private static object ParseValue(string text, Type type)
	{
		if (type == typeof(string))
		{
			return text;
		}
		if (type.IsEnum)
		{
			return Enum.Parse(type, text.Trim(), true);
		}
		if (type == typeof(bool))
		{
			string value = text.Trim();
			return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
		}
		return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
	}

	/// <summary>A key is the key member's value: an enum parsed by name, an enum's number for an int key, ...</summary>
	private static K ToKey<K>(object value)
	{
		if (value is K)
		{
			return (K)value;
		}
		Type keyType = typeof(K);
		if (keyType.IsEnum)
		{
			return (K)(value is string ? Enum.Parse(keyType, (string)value, true) : Enum.ToObject(keyType, value));
		}
		if (keyType == typeof(string))
		{
			return (K)(object)(value != null ? value.ToString() : null);
		}
		return (K)Convert.ChangeType(value, keyType, CultureInfo.InvariantCulture);
	}

	/// <summary>Rows of cells; a quoted cell may hold commas, line breaks and doubled quotes. Blank lines are skipped.</summary>
	private static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		bool wasQuoted = false;

		for (int i = 0; i <= text.Length; i++)
		{
			char ch = i < text.Length ? text[i] : '\n';
			if (quoted)
			{
				if (ch == '"' && i + 1 < text.Length && text[i + 1] == '"')
				{
					cell.Append('"');
					i++;
				}
				else if (ch == '"')
				{
					quoted = false;
				}
				else
				{
					cell.Append(ch);
				}
				continue;
			}

			if (ch == '"')
			{
				quoted = true;
				wasQuoted = true;
				cell.Length = 0;
			}
			else if (ch == ',' || ch == '\n')
			{
				row.Add(wasQuoted ? cell.ToString() : cell.ToString().Trim());
				cell.Length = 0;
				wasQuoted = false;
				if (ch == '\n')
				{
					if (row.Count > 1 || row[0].Length > 0)
					{
						rows.Add(row);
					}
					row = new List<string>();
				}
			}
			else if (ch != '\r' && !wasQuoted)
			{
				cell.Append(ch);
			}
		}
		return rows;
	}
}
