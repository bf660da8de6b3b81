/*
 * Packs four string-keyed dictionaries (int, float, double, string values) into one byte array and
 * reads them back. Each section holds a 4-byte pair count, then all values, then all keys; each
 * key is stored as a 4-byte length plus ASCII bytes, and string values carry the same length
 * prefix. build_serialized_bytes writes the sections in the order int, float, double, string.
 * parse_data reads them in that same order, passing one running offset through the populate
 * methods. Counts and lengths use BitConverter, so they follow the machine's byte order.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using SGF;

// 只保存 int、float、double、string 四种类型，且只存储 name 和 value，不存储有关类型信息
public class SaveStateExporter : ScriptableObject
{
	#region get_size_of_type

	/// <summary>
	/// Any type other than int, uint, float or double gets 0, so its values take no bytes.
	/// </summary>
	static int get_size_of_type<T>()
	{
		Type type_of_T = typeof(T);
		if (type_of_T == typeof(System.Int32))
		{
			return 4;
		}
		else if (type_of_T == typeof(System.UInt32))
		{
			return 4;
		}
		else if (type_of_T == typeof(System.Single))
		{
			return 4;
		}
		else if (type_of_T == typeof(System.Double))
		{
			return 8;
		}

		return 0;
	}

	#endregion	// get_size_of_type

	#region serialize_dictionary

	/// <summary>
	/// Size example for {"hp": 5} of ints: 4 (count) + 4 (value) + 4 (key length) + 2 ("hp") = 14
	/// bytes. Keys and values are collected in one pass, so index i pairs them.
	/// </summary>
	static byte[] serialize_dictionary<T>(Dictionary<string, T> dictionary)
	{
		if (dictionary == null)
		{
			return new byte[0];
		}

		int pair_count = dictionary.Count;

		List<string> key_list = new List<string>(pair_count);
		List<T> value_list = new List<T>(pair_count);

		// Starts at four bytes per pair for the key length prefixes; each key's length is added in
		// the loop.
		int value_bytes_count = pair_count * 4;
		foreach (KeyValuePair<string, T> kvp in dictionary)
		{
			value_list.Add(kvp.Value);
			key_list.Add(kvp.Key);
			value_bytes_count += kvp.Key.Length;
		}

		int value_size_of_T = get_size_of_type<T>();
		int total_bytes_num = 4 + pair_count * value_size_of_T + value_bytes_count;

		byte[] serialized_buffer = new byte[total_bytes_num];

		// write pair count
		byte[] count_bytes = BitConverter.GetBytes(pair_count);
		Buffer.BlockCopy(count_bytes, 0, serialized_buffer, 0, 4);

		// write values
		int serialized_buffer_offset = 4;
		for (int i = 0; i < value_list.Count; i++)
		{
			// Buffer.BlockCopy works only on arrays of primitive types, so each value is wrapped
			// in a one-element array.
			T[] value_array = new T[1];
			value_array[0] = value_list[i];

			Buffer.BlockCopy(value_array, 0, serialized_buffer, serialized_buffer_offset, value_size_of_T);
			serialized_buffer_offset += value_size_of_T;
		}

		// write keys
		for (int i = 0; i < pair_count; i++)
		{
			int key_length = key_list[i].Length;

			byte[] length_bytes = BitConverter.GetBytes(key_length);
			Buffer.BlockCopy(length_bytes, 0, serialized_buffer, serialized_buffer_offset, 4);
			serialized_buffer_offset += 4;

			byte[] key_bytes = System.Text.Encoding.ASCII.GetBytes(key_list[i]);

			Buffer.BlockCopy(key_bytes, 0, serialized_buffer, serialized_buffer_offset, key_length);
			serialized_buffer_offset += key_bytes.Length;
		}

		return serialized_buffer;
	}

	#endregion	// serialize_dictionary

	#region serialize_string_dictionary

	/// <summary>
	/// Like serialize_dictionary, but each value is length-prefixed. For {"name": "bob"}: 4 + (4 +
	/// 4) + (4 + 3) = 19 bytes.
	/// </summary>
	static byte[] serialize_string_dictionary(Dictionary<string, string> dictionary)
	{
		if (dictionary == null)
		{
			return new byte[0];
		}

		int pair_count = dictionary.Count;

		List<string> key_list = new List<string>(pair_count);
		List<string> value_list = new List<string>(pair_count);

		uint value_bytes_count = (uint)(pair_count * 4);
		uint key_bytes_count = (uint)(pair_count * 4);
		foreach (KeyValuePair<string, string> kvp in dictionary)
		{
			key_list.Add(kvp.Key);
			value_list.Add(kvp.Value);
			key_bytes_count += (uint)(kvp.Key.Length);
			value_bytes_count += (uint)(kvp.Value.Length);
		}

		uint total_bytes_num = 4 + key_bytes_count + value_bytes_count;
		byte[] serialized_buffer = new byte[total_bytes_num];

		// write pair count
		byte[] count_bytes = BitConverter.GetBytes(pair_count);
		Buffer.BlockCopy(count_bytes, 0, serialized_buffer, 0, 4);

		// write values
		int serialized_buffer_offset = 4;
		for (int i = 0; i < value_list.Count; i++)
		{
			uint value_length = (uint)(value_list[i].Length);

			byte[] length_bytes = BitConverter.GetBytes(value_length);
			Buffer.BlockCopy(length_bytes, 0, serialized_buffer, serialized_buffer_offset, 4);
			serialized_buffer_offset += 4;

			byte[] value_bytes = System.Text.Encoding.ASCII.GetBytes(value_list[i]);

			Buffer.BlockCopy(value_bytes, 0, serialized_buffer, serialized_buffer_offset, (int)value_length);
			serialized_buffer_offset += value_bytes.Length;
		}

		// write keys
		for (int i = 0; i < pair_count; i++)
		{
			int key_length = key_list[i].Length;

			byte[] length_bytes = BitConverter.GetBytes(key_length);
			Buffer.BlockCopy(length_bytes, 0, serialized_buffer, serialized_buffer_offset, 4);
			serialized_buffer_offset += 4;

			byte[] key_bytes = System.Text.Encoding.ASCII.GetBytes(key_list[i]);

			Buffer.BlockCopy(key_bytes, 0, serialized_buffer, serialized_buffer_offset, key_length);
			serialized_buffer_offset += key_bytes.Length;
		}

		return serialized_buffer;
	}

	#endregion	// serialize_string_dictionary

	#region concatenate_data

	/// <summary>
	/// Appends the whole source at target_offset and advances the offset, so consecutive calls lay
	/// the sections end to end.
	/// </summary>
	static void concatenate_data(byte[] source_buffer, byte[] target_buffer, ref uint target_offset)
	{
		Buffer.BlockCopy(source_buffer, 0, target_buffer, (int)target_offset, source_buffer.Length);
		target_offset += (uint)(source_buffer.Length);
	}

	#endregion	// concatenate_data

	#region build_serialized_bytes

	public static byte[] build_serialized_bytes
	(
		Dictionary<string, int> int_dictionary
		, Dictionary<string, float> float_dictionary
		, Dictionary<string, double> double_dictionary
		, Dictionary<string, string> string_dictionary
	)
	{
		// A null dictionary contributes zero bytes, not a zero count.
		byte[] serialized_ints = serialize_dictionary(int_dictionary);
		byte[] serialized_floats = serialize_dictionary(float_dictionary);
		byte[] serialized_doubles = serialize_dictionary(double_dictionary);
		byte[] serialized_strings = serialize_string_dictionary(string_dictionary);
		int total_bytes_num = serialized_ints.Length + serialized_floats.Length + serialized_doubles.Length
			+ serialized_strings.Length;
		
		try{
		byte[] final_buffer = new byte[total_bytes_num];
		uint target_offset = 0;

		concatenate_data(serialized_ints, final_buffer, ref target_offset);
		concatenate_data(serialized_floats, final_buffer, ref target_offset);
		concatenate_data(serialized_doubles, final_buffer, ref target_offset);
		concatenate_data(serialized_strings, final_buffer, ref target_offset);
		return final_buffer;
		} catch(Exception e){
			Debuger.Log(e.Message);
		}
		return null;
	}

	#endregion	// build_serialized_bytes

	#region populate_dictionary

	/// <summary>
	/// Reads one section starting at save_data_byte_index and leaves the index just past it. A
	/// count below zero or above Length / 12 is rejected; for a 120-byte buffer that allows at most
	/// 10 pairs. A rejected count leaves both the dictionary and the index unchanged. The
	/// dictionary is replaced only after every read succeeds, and a duplicate key keeps its last
	/// value.
	/// </summary>
	static void populate_dictionary<T>(byte[] raw_save_data, ref Dictionary<string, T> dictionary, ref int save_data_byte_index)
	{
		int pair_count = BitConverter.ToInt32(raw_save_data, save_data_byte_index);
		if (pair_count < 0 || pair_count > raw_save_data.Length / (4 + 8))
		{
			return;
		}

		// skip pair count
		save_data_byte_index += 4;

		T[] values = new T[pair_count];
		int value_count_length = pair_count * get_size_of_type<T>();
		// Copies the raw value bytes straight into the typed array, matching how
		// serialize_dictionary wrote them.
		Buffer.BlockCopy(raw_save_data, save_data_byte_index, values, 0, value_count_length);

		// skip values
		save_data_byte_index += value_count_length;

		string[] keys = new string[pair_count];
		for (int i = 0; i < pair_count; i++)
		{
			int key_byte_count = BitConverter.ToInt32(raw_save_data, save_data_byte_index);

			// skip length of following key
			save_data_byte_index += 4;

			byte[] key = new byte[key_byte_count];
			Buffer.BlockCopy(raw_save_data, save_data_byte_index, key, 0, key_byte_count);

			// skip key
			save_data_byte_index += key_byte_count;

			keys[i] = System.Text.Encoding.ASCII.GetString(key);
		}

		dictionary = new Dictionary<string, T>(pair_count);
		for (int i = 0; i < pair_count; i++)
		{
			string key = keys[i];
			dictionary[key] = values[i];
		}
	}

	#endregion	// populate_dictionary

	#region populate_string_dictionary

	/// <summary>
	/// Same layout rules as populate_dictionary, except that each value is read through its own
	/// 4-byte length.
	/// </summary>
	static void populate_string_dictionary(byte[] raw_save_data, ref Dictionary<string, string> dictionary, ref int save_data_byte_index)
	{
		int pair_count = BitConverter.ToInt32(raw_save_data, save_data_byte_index);
		if (pair_count < 0 || pair_count > raw_save_data.Length / (4 + 8))
		{
			return;
		}

		// skip pair count
		save_data_byte_index += 4;

		// ================ populate values of dictionary, value_list ================
		string[] values = new string[pair_count];
		for (int i = 0; i < pair_count; i++)
		{
			// get length of following value, and skip value length
			int value_byte_count = BitConverter.ToInt32(raw_save_data, save_data_byte_index);
			save_data_byte_index += 4;

			byte[] value = new byte[value_byte_count];
			Buffer.BlockCopy(raw_save_data, save_data_byte_index, value, 0, value_byte_count);

			// skip value
			save_data_byte_index += value_byte_count;

			string decoded_value = System.Text.Encoding.ASCII.GetString(value);

			values[i] = decoded_value;
		}
		// ============================================================================

		// ================= populate keys of dictionary, key_list ====================
		string[] keys = new string[pair_count];
		for (int i = 0; i < pair_count; i++)
		{
			int key_byte_count = BitConverter.ToInt32(raw_save_data, save_data_byte_index);

			// skip length of following key
			save_data_byte_index += 4;

			byte[] key = new byte[key_byte_count];
			Buffer.BlockCopy(raw_save_data, save_data_byte_index, key, 0, key_byte_count);

			// skip key
			save_data_byte_index += key_byte_count;

			string decoded_key = System.Text.Encoding.ASCII.GetString(key);

			keys[i] = decoded_key;
		}
		// ============================================================================

		dictionary = new Dictionary<string, string>(pair_count);
		for (int i = 0; i < pair_count; i++)
		{
			string key = keys[i];
			string value = values[i];
			dictionary[key] = value;
		}
	}

	#endregion	// populate_string_dictionary

	#region parse_data

	/// <summary>
	/// Each section has its own try, so an exception is logged and the null check that follows
	/// decides. Because the populate methods leave the ref argument as passed on rejection or
	/// exception, these checks return false only when the caller passed null dictionaries.
	/// </summary>
	public static bool parse_data
	(
		byte[] data
		, ref Dictionary<string, int> int_dictionary
		, ref Dictionary<string, float> float_dictionary
		, ref Dictionary<string, double> double_dictionary
		, ref Dictionary<string, string> string_dictionary
	)
	{
		// ==================== populate int ====================
		int index = 0;
		
		try {
			try{
				populate_dictionary(data, ref int_dictionary, ref index);
			}catch(Exception e){
				Debuger.Log(e.Message);
			}

			if (int_dictionary == null)
			{
				return false;
			}

			try{
				populate_dictionary(data, ref float_dictionary, ref index);
			}catch(Exception e){
				Debuger.Log(e.Message);
			}

			if (float_dictionary == null)
			{
				return false;
			}

			try{
				populate_dictionary(data, ref double_dictionary, ref index);
			}catch(Exception e){
				Debug.Log(e.Message);
			}

			if (double_dictionary == null)
			{
				return false;
			}
	
			try{
				populate_string_dictionary(data, ref string_dictionary, ref index);

			}catch(Exception e){
				Debuger.Log(e.Message);
			}
				
			if (string_dictionary == null)
			{
				return false;
			}
		} catch (Exception e) {
			Debuger.Log (e.Message);
			return	false;
		}
		return true;
	}

	#endregion	// parse_data
}
