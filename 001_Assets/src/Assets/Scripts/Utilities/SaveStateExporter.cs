/*
 * Turns four string-keyed dictionaries (int, float, double and string values) into one flat byte
 * payload, optionally encrypts it, and writes it after a 12-byte header to a .sav file; loading
 * reverses the steps. Saving runs build_serialized_bytes, then create_file_header, then writes
 * both. Loading runs load_bytes_from_file_path, which validates the header and stores it in
 * s_file_header, then preprocess_data, which decrypts when that stored flag is set, then
 * parse_data, which rebuilds the dictionaries in the order they were written. Because
 * preprocess_data reads the shared s_file_header, a header read and its parse must happen as one
 * sequence. The static EncryptionKey and EncryptionEnabled settings apply to every caller.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// All state here is static, so the encryption settings and the last-read header are shared by
/// every caller in the process.
/// </summary>
public static class SaveStateExporter
{
    /// <summary>
    /// Written into each header and compared on load; read_file_header rejects a file whose stored
    /// version differs instead of converting it.
    /// </summary>
    private const byte SAVE_FILE_VERSION = 1; // Increment when the save format changes

    private const int FILE_HEADER_SIZE = 12; // 3 packed 4-byte values - header size, file version, and encryption flag
    /// <summary>
    /// Each member is the position of one uint in the header: 0 holds the header size, 1 the
    /// version, 2 the encryption flag.
    /// </summary>
    private enum FileHeaderIndices : byte
    {
        HeaderSizeIndex = 0,
        SaveFileVersion,
        FileEncryptionIndex,

        /// <summary>
        /// Must stay last: its value of 3 sizes the header array, and 3 × 4 bytes must equal
        /// FILE_HEADER_SIZE so the BlockCopy calls fill the array exactly.
        /// </summary>
        NumIndices
    }

    private const string SAVE_FILE_EXTENSION = ".sav";

    /// <summary>
    /// Header of the file most recently passed to load_bytes_from_file_path, or null if that header
    /// read failed; preprocess_data takes the encryption flag from here.
    /// </summary>
    private static uint[] s_file_header = null;

    // public API
    public static bool CompressionEnabled { get; set; }

    // public API - encryption
    private static string s_encryption_key = null;
    /// <summary>
    /// Null or empty assignments are ignored, so once a key is set it can be replaced but not
    /// cleared through this property.
    /// </summary>
    public static string EncryptionKey
    {
        get { return s_encryption_key; }
        set
        {
            if (String.IsNullOrEmpty(value))
            {
                return;
            }

            s_encryption_key = value;
        }
    }

    private static bool s_encryption_enabled = false;
    /// <summary>
    /// Enabling is refused while no key is set, but disabling is always accepted. Its value at save
    /// time decides whether the payload is encrypted and what the header flag says.
    /// </summary>
    public static bool EncryptionEnabled
    {
        get { return s_encryption_enabled; }
        set
        {
            if (value && String.IsNullOrEmpty(EncryptionKey))
            {
                return;
            }

            s_encryption_enabled = value;
        }
    }

    // public API - take potentially massive, problematic Dictionaries and build one flat byte[] buffer.
	public static byte[] build_serialized_bytes( Dictionary<string, int> int_dictionary,
		Dictionary<string, float> float_dictionary,
		Dictionary<string, double> double_dictionary,
		Dictionary<string, string> string_dictionary)
	{
		// Each call yields a self-contained section. A null dictionary becomes a zero-length
		// array, so its section takes no bytes at all rather than holding a zero count.
		byte[] serialized_int_data = serialize_dictionary(int_dictionary);
		byte[] serialized_float_data = serialize_dictionary(float_dictionary);
		byte[] serialized_double_data = serialize_dictionary(double_dictionary);
		byte[] serialized_string_data = serialize_string_dictionary(string_dictionary);
		
		// Example: int {"hp":5} gives 4 count + 4 value + 4 key length + 2 key bytes = 14 bytes;
		// with the other three dictionaries null the total is 14.
		int complete_buffer_length = serialized_int_data.Length +
								     serialized_float_data.Length +
								     serialized_double_data.Length +
								     serialized_string_data.Length;
		
		try
		{
			byte[] serialized_data = new byte[complete_buffer_length];
			
			uint target_buffer_offset = 0;
			// Sections go in the order int, float, double, string, and parse_data reads them back
			// in exactly this order, so the two sequences must change together.
			concatenate_data(serialized_int_data, serialized_data, ref target_buffer_offset);
			concatenate_data(serialized_float_data, serialized_data, ref target_buffer_offset);
			concatenate_data(serialized_double_data, serialized_data, ref target_buffer_offset);
			concatenate_data(serialized_string_data, serialized_data, ref target_buffer_offset);
	
			// Only the payload is encrypted; the header is built separately and written
			// unencrypted. The call's return value is not used, and serialized_data is returned as
			// it stands afterwards.
			if (EncryptionEnabled)
			{
				CryptoUtilities.gc_rc4_byte_encrypt(serialized_data, EncryptionKey);
			}
			
			return serialized_data;
		}
		catch (Exception e)
		{
			string message = e.Message;
		}
		
		// Reached only when allocating or copying threw; callers treat null as failure.
		return null;
    }

    #region File Saving
	// public API
    public static byte[] save_game_state_to_file(string save_file_name,
												 Dictionary<string, int> int_dictionary,
												 Dictionary<string, float> float_dictionary,
												 Dictionary<string, double> double_dictionary,
												 Dictionary<string, string> string_dictionary)
	{
		if (String.IsNullOrEmpty(save_file_name))
		{
			return null;
		}

		// Serialization and encryption finish before any file is opened, so a failure here leaves
		// an existing save file as it was.
		byte[] serialized_data = build_serialized_bytes(int_dictionary,
												        float_dictionary,
												        double_dictionary,
												        string_dictionary);

		if (serialized_data == null)
		{
			return null;
		}

		try
		{
			// The header reads EncryptionEnabled again, after the payload was built; both reads
			// agree unless the setting changes in between.
			byte[] file_header = create_file_header();
	        String save_path = get_save_file_path(save_file_name);
			// The directory must exist before the stream opens, because FileMode.Create makes the
			// file but not missing parent directories.
			create_data_directory_if_needed();
			
			// FileMode.Create truncates any existing file, so the previous save is replaced by the
			// 12 header bytes followed by the payload.
			using (FileStream file_stream = new FileStream(save_path, FileMode.Create))
			{
				file_stream.Write(file_header, 0, file_header.Length);
				file_stream.Write(serialized_data, 0, serialized_data.Length);
			}
			
	        // In Android debug builds a second copy with the same bytes goes to a fixed external
	        // storage directory. An exception there also makes the method return null, although
	        // the main file was already written.
	        if (Debug.isDebugBuild && Application.platform == RuntimePlatform.Android)
	        {
				string debug_storage_path = String.Concat("/sdcard/", save_file_name, SAVE_FILE_EXTENSION);
				using (FileStream file_stream = new FileStream(debug_storage_path, FileMode.Create))
				{
					file_stream.Write(file_header, 0, file_header.Length);
					file_stream.Write(serialized_data, 0, serialized_data.Length);
				}
	        }
			
            // Returns the payload without the header, encrypted if encryption was on.
            return serialized_data;
		}
		catch (Exception e)
        {
            string message = e.Message;
        }
		
        return null;
	}
	#endregion

	#region File Loading
	// public API
	public static byte[] load_bytes_from_file(string save_file_name)
	{
		if (String.IsNullOrEmpty(save_file_name))
		{
			return null;
		}

		// Only the file in get_save_file_directory is read; the Android debug copy is never
		// loaded.
		String save_path = get_save_file_path(save_file_name);

		// A missing file returns null before any header read, so s_file_header keeps whatever an
		// earlier load left there.
		if (!File.Exists(save_path))
		{
			return null;
		}
		
		return load_bytes_from_file_path(save_path);
	}

	// public API
	public static byte[] load_bytes_from_file_path(string save_file_path)
	{
		// Read the file header
		s_file_header = read_file_header(save_file_path);
        // s_file_header is overwritten on every call, including with null when the header check
        // fails; read_file_header has already opened and closed the file.
        if (s_file_header == null)
        {
			return null;
        }
		
		// Read the flat buffer from disk
		byte[] raw_save_data = null;
		
		try
		{
			// The file is opened a second time to read the payload, separately from the header
			// read.
			using (FileStream file_stream = new FileStream(save_file_path, FileMode.Open, FileAccess.Read))
			{
				int file_length = (int) file_stream.Length;
				// A file of exactly 12 bytes, a header with an empty payload, is also rejected, so
				// the result is null rather than an empty array.
				if (file_length <= FILE_HEADER_SIZE)
				{
					// file is too small to contain any save data
					return null;
				}
				
				file_stream.Seek(FILE_HEADER_SIZE, SeekOrigin.Begin);
				const int FILE_BYTE_OFFSET = FILE_HEADER_SIZE;
				int read_length = file_length - FILE_BYTE_OFFSET;
				raw_save_data = new byte[read_length];
				
				// A single Read call must return the whole payload; a short read fails the load
				// instead of retrying. Example: a 100-byte file gives read_length 88.
				int actual_read_length = file_stream.Read(raw_save_data, 0, read_length);
		
				if (actual_read_length != read_length)
				{
					return null;
				}
			}
        }
        catch (Exception e)
        {
            string message = e.Message;
			return null;
        }
		
		// The bytes are still encrypted if the header flag is set; decryption happens later in
		// preprocess_data.
		return raw_save_data;
	}

	// public API
	public static bool load_game_state_from_file(string save_file_name, ref Dictionary<string, int> int_dictionary,
							                     ref Dictionary<string, float> float_dictionary,
							                     ref Dictionary<string, double> double_dictionary,
							                     ref Dictionary<string, string> string_dictionary)
	{
		byte[] raw_save_data = load_bytes_from_file(save_file_name);
		if (raw_save_data == null)
		{
			return false;
		}
		
		// The header for this file was just stored in s_file_header, so preprocess_data sees this
		// file's flag. On false, sections parsed before the failure may already have replaced the
		// caller's dictionaries.
		return preprocess_data(raw_save_data, ref int_dictionary, ref float_dictionary, ref double_dictionary, ref string_dictionary);
	}
	
	// public API
	public static bool load_game_state_from_file_path(string save_file_path, ref Dictionary<string, int> int_dictionary,
							                          ref Dictionary<string, float> float_dictionary,
							                          ref Dictionary<string, double> double_dictionary,
							                          ref Dictionary<string, string> string_dictionary)
    {
		byte[] raw_save_data = load_bytes_from_file_path(save_file_path);
		if (raw_save_data == null)
		{
			return false;
		}
		
		return preprocess_data(raw_save_data, ref int_dictionary, ref float_dictionary, ref double_dictionary, ref string_dictionary);
	}

	// public API
	public static bool load_game_state_from_data(byte[] data, ref Dictionary<string, int> int_dictionary,
						                         ref Dictionary<string, float> float_dictionary,
						                         ref Dictionary<string, double> double_dictionary,
						                         ref Dictionary<string, string> string_dictionary)
	{
        // No header is involved: the data is decrypted whenever EncryptionEnabled is on now, so it
        // matches bytes that build_serialized_bytes or save_game_state_to_file returned under the
        // same setting.
        if (EncryptionEnabled && !decrypt_data_in_place(data))
        {
            return false;
        }

		return parse_data(data, ref int_dictionary, ref float_dictionary, ref double_dictionary, ref string_dictionary);
	}

	#endregion
	
	#region File Deleting
    /// <summary>
    /// Removes only the file in the save directory and leaves the Android debug copy in place. An
    /// empty name or a missing file does nothing.
    /// </summary>
    public static void delete_save_files(string save_file_name)
	{
		if (String.IsNullOrEmpty(save_file_name))
		{
			return;
		}

		String save_path = get_save_file_path(save_file_name);

		if (!File.Exists(save_path))
		{
			return;
		}
		
		File.Delete(save_path);
	}
	#endregion
	
	#region File Paths
	/// <summary>
	/// Uses the DeviceUtilities path when it is non-empty and otherwise
	/// Application.persistentDataPath. Saving, loading, deleting and directory creation all call
	/// this, so they agree on location.
	/// </summary>
	public static string get_save_file_directory()
	{
        String storage_path = DeviceUtilities.get_internal_storage_path();
        if (!String.IsNullOrEmpty(storage_path))
        {
            return storage_path;
        }

		return Application.persistentDataPath;
	}

	public static string get_save_file_path(string save_file_name)
	{
		// Example: "slot1" becomes "<directory>/slot1.sav".
		return String.Concat(get_save_file_directory(), "/", save_file_name, SAVE_FILE_EXTENSION);
	}
	#endregion

    #region Encryption
	/// <summary>
	/// Returns false when no key is set or when the decrypt call reports failure; it uses whatever
	/// EncryptionKey holds at load time.
	/// </summary>
	private static bool decrypt_data_in_place(byte[] data)
    {
        if (String.IsNullOrEmpty(EncryptionKey))
        {
            return false;
        }

        if (CryptoUtilities.gc_rc4_byte_decrypt(data, EncryptionKey))
        {
            return true;
        }
		
		return false;
    }
    #endregion

    #region Parsing Data
    private static bool preprocess_data(byte[] data, ref Dictionary<string, int> int_dictionary,
                                        ref Dictionary<string, float> float_dictionary,
                                        ref Dictionary<string, double> double_dictionary,
                                        ref Dictionary<string, string> string_dictionary)
    {
        // The flag comes from the last loaded header, not the current EncryptionEnabled, so an
        // encrypted file is still decrypted when encryption is now off, provided a key is set. Any
        // nonzero value counts as encrypted.
        bool is_encrypted = Convert.ToBoolean(s_file_header[(uint) FileHeaderIndices.FileEncryptionIndex]);

        if (is_encrypted)
        {
            if (!decrypt_data_in_place(data))
            {
                return false;
            }
        }

		return parse_data(data, ref int_dictionary, ref float_dictionary, ref double_dictionary, ref string_dictionary);
	}
	
	private static bool parse_data(byte[] data, ref Dictionary<string, int> int_dictionary,
						           ref Dictionary<string, float> float_dictionary,
						           ref Dictionary<string, double> double_dictionary,
						           ref Dictionary<string, string> string_dictionary)
	{
		try
        {
			// Shared cursor: each populate call moves it past its own section, so the next section
			// starts where the previous one ended.
			int save_data_byte_index = 0;
			
			populate_dictionary(data, ref int_dictionary, ref save_data_byte_index);
	        // populate_dictionary leaves the ref unassigned when it rejects the count, so null
	        // here means it assigned nothing and the caller passed null.
	        if (int_dictionary == null)
	        {
	            return false;
	        }

	        populate_dictionary(data, ref float_dictionary, ref save_data_byte_index);
	        if (float_dictionary == null)
	        {
	            return false;
	        }

	        populate_dictionary(data, ref double_dictionary, ref save_data_byte_index);
	        if (double_dictionary == null)
            {
				return false;
			}

			populate_string_dictionary(data, ref string_dictionary, ref save_data_byte_index);
	        if (string_dictionary == null)
	        {
	            return false;
	        }
        }
		catch (Exception e)
        {
            string message = e.Message;
			// Reads past the end of data throw from BitConverter or Buffer.BlockCopy and end up
			// here as false.
			return false;
        }

		return true;
	}
    #endregion
	
	#region File Headers
    /// <summary>
    /// Validates only the header size and the version; the encryption flag is taken as stored. A
    /// file shorter than 12 bytes fails the read-length check.
    /// </summary>
    private static uint[] read_file_header(string save_file_path)
    {
		uint[] parsed_file_header = null;
        try
        {
            using (FileStream file_stream = new FileStream(save_file_path, FileMode.Open, FileAccess.Read))
            {
                byte[] file_header_data = new byte[FILE_HEADER_SIZE];
                int actual_read_length = file_stream.Read(file_header_data, 0, FILE_HEADER_SIZE);

                if (actual_read_length != FILE_HEADER_SIZE)
                {
                    return null;
                }

                parsed_file_header = new uint[(uint) FileHeaderIndices.NumIndices];

                // Copies the 12 raw bytes into three uints in the machine's native byte order, the
                // same way create_file_header packed them.
                Buffer.BlockCopy(file_header_data, 0, parsed_file_header, 0, FILE_HEADER_SIZE);
                uint header_size = parsed_file_header[(uint) FileHeaderIndices.HeaderSizeIndex];
				if (header_size != FILE_HEADER_SIZE)
				{
					return null;
				}

				uint save_file_version = parsed_file_header[(uint) FileHeaderIndices.SaveFileVersion];
				if (save_file_version != SAVE_FILE_VERSION)
				{
					return null;
				}
            }
        }
        catch (Exception e)
        {
            string message = e.Message;
            return null;
        }
		
        return parsed_file_header;
    }
	
    /// <summary>
    /// Example: with encryption on, the three uints are 12, 1 and 1, copied to bytes in native
    /// order.
    /// </summary>
    private static byte[] create_file_header()
    {
        uint[] header_indices = new uint[(int) FileHeaderIndices.NumIndices];
        header_indices[(int) FileHeaderIndices.HeaderSizeIndex] = FILE_HEADER_SIZE;
        header_indices[(int) FileHeaderIndices.SaveFileVersion] = SAVE_FILE_VERSION;
        header_indices[(int) FileHeaderIndices.FileEncryptionIndex] = EncryptionEnabled ? (uint) 1 : (uint) 0;

        byte[] header_data = new byte[FILE_HEADER_SIZE];
        Buffer.BlockCopy(header_indices, 0, header_data, 0, FILE_HEADER_SIZE);

        return header_data;
    }
	#endregion
	
	#region Directories
	private static void create_data_directory_if_needed()
	{
		String directory_path = get_save_file_directory();
		if (!Directory.Exists(directory_path))
		{
			Directory.CreateDirectory(directory_path);
		}
	}
	#endregion
	
	#region Conversion Utilities
    /// <summary>
    /// Section layout: a 4-byte entry count, then every value at its fixed size, then every key as
    /// a 4-byte UTF-8 length followed by its bytes. Values and keys both follow the dictionary's
    /// enumeration order.
    /// </summary>
    private static byte[] serialize_dictionary<T>(Dictionary<string, T> dictionary)
    {
        if (dictionary == null)
        {
			return new byte[0];
        }
		
		byte[] serialized_data = null;
		int num_entries = dictionary.Count;
		List<string> keys = new List<string>(num_entries);
		List<T> values = new List<T>(num_entries);
		
		// Store the total byte length of all the key strings
		int running_serialized_length = num_entries * sizeof(int);
		
		foreach (KeyValuePair<string, T> pair in dictionary)
        {
			values.Add(pair.Value);
			keys.Add(pair.Key);
			running_serialized_length += System.Text.Encoding.UTF8.GetByteCount(pair.Key);
        }
		
		// build_serialized_bytes calls this with int, float and double, which map to 4, 8 and 8
		// bytes; any other type gives 0, and then no value bytes are written.
		int size_of_type = get_size_of_type<T>();
		int complete_buffer_length = sizeof(int) +
									(values.Count * size_of_type) +
									running_serialized_length;
		
		serialized_data = new byte[complete_buffer_length];
		// BitConverter writes the count in native byte order, matching BitConverter.ToInt32 on the
		// reading side.
		byte[] field_count_data = BitConverter.GetBytes(num_entries);
		Buffer.BlockCopy(field_count_data, 0, serialized_data, 0, sizeof(int));
		int next_dest_offset = sizeof(int);
		
		// Concatenate all the data, like shake-and-bake
        // Copy all the raw data into one large byte[] ...
		for (int i = 0; i < values.Count; ++i)
		{
			// Buffer.BlockCopy works on arrays of primitive types, so each value is wrapped in a
			// one-element array to copy its raw bytes.
			T[] single_item = new T[] { values[i] };
			Buffer.BlockCopy(single_item, 0, serialized_data, next_dest_offset, size_of_type);
			next_dest_offset += size_of_type;
		}
		
		// ... followed by all the key data (strings are messier)
		for (int i = 0; i < num_entries; ++i)
		{
			// Key i belongs to value i because both lists were filled in the same loop;
			// populate_dictionary pairs them by that index.
			int string_length = System.Text.Encoding.UTF8.GetByteCount(keys[i]);
			byte[] length_data = BitConverter.GetBytes(string_length);
			Buffer.BlockCopy(length_data, 0, serialized_data, next_dest_offset, sizeof(int));
			next_dest_offset += sizeof(int);
			
			byte[] string_bytes = System.Text.Encoding.UTF8.GetBytes(keys[i]);
			Buffer.BlockCopy(string_bytes, 0, serialized_data, next_dest_offset, string_length);
			next_dest_offset += string_bytes.Length;
		}
		
		return serialized_data;
	}

	/// <summary>
	/// Reads one section written by serialize_dictionary, starting at save_data_byte_index, and
	/// leaves the index just past it.
	/// </summary>
	private static void populate_dictionary<T>(byte[] raw_save_data, ref Dictionary<string, T> dictionary, ref int save_data_byte_index)
	{
		int field_count = BitConverter.ToInt32(raw_save_data, save_data_byte_index);
        // Each entry needs at least a value and a 4-byte key length. Example: for int, a 14-byte
        // buffer allows 14 / 8 = 1 entry, so a count of 2 is rejected. On rejection the method
        // returns without moving the index or assigning the dictionary.
        if (field_count < 0 || field_count > (raw_save_data.Length / (sizeof(int) + get_size_of_type<T>())))
        {
            return;
        }

		save_data_byte_index += sizeof(int);
		
		// Read the raw value bytes
		T[] values = new T[field_count];
		int data_array_length = field_count * get_size_of_type<T>();
		// Copies all values in one block, the reverse of the per-item copies in
		// serialize_dictionary.
		Buffer.BlockCopy(raw_save_data, save_data_byte_index, values, 0, data_array_length);
		save_data_byte_index += data_array_length;
		
		// Read the key serialized data
		string[] keys = new string[field_count];
		for (int i = 0; i < field_count; ++i)
		{
			// A negative or oversized length throws when allocating or copying; parse_data catches
			// it and returns false.
			int string_length = BitConverter.ToInt32(raw_save_data, save_data_byte_index);
			save_data_byte_index += sizeof(int);
			
			byte[] string_data = new byte[string_length];
			Buffer.BlockCopy(raw_save_data, save_data_byte_index, string_data, 0, string_length);
			save_data_byte_index += string_length;
				
			keys[i] = System.Text.Encoding.UTF8.GetString(string_data);
		}
		
		// A new dictionary replaces whatever the caller passed in. If a key appears twice, the
		// later value wins.
		dictionary = new Dictionary<string, T>(field_count);
		for (int i = 0; i < field_count; ++i)
		{
			string key = keys[i];
			if (key == null)
			{
				continue;
			}
				
			T value = values[i];
			
			dictionary[key] = value;
		}
	}
	
    /// <summary>
    /// Section layout: a 4-byte entry count, then every value as a 4-byte UTF-8 length plus bytes,
    /// then every key the same way. Example: {"name":"Ann"} gives 4 + (4+3) + (4+4) = 19 bytes.
    /// </summary>
    private static byte[] serialize_string_dictionary(Dictionary<string, string> dictionary)
    {
        if (dictionary == null)
        {
            return new byte[0];
        }

        byte[] serialized_data = null;
		int num_entries = dictionary.Count;
		List<string> keys = new List<string>(num_entries);
		List<string> values = new List<string>(num_entries);

        // Both sizes start with one 4-byte length prefix per entry; the loop adds the UTF-8 byte
        // counts.
        uint values_data_size = (uint) (num_entries * sizeof(int)); // buffer to save 1) the values and 2) their lengths
        uint keys_data_size = (uint) (num_entries * sizeof(int)); // buffer to save 1) the keys and 2) their lengths

        foreach (KeyValuePair<string, string> pair in dictionary)
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);

            keys_data_size += (uint) System.Text.Encoding.UTF8.GetByteCount(pair.Key);
            values_data_size += (uint) System.Text.Encoding.UTF8.GetByteCount(pair.Value);
        }

        uint complete_buffer_length = sizeof(uint) +  keys_data_size + values_data_size;

        serialized_data = new byte[complete_buffer_length];
		byte[] field_count_data = BitConverter.GetBytes(num_entries);
		Buffer.BlockCopy(field_count_data, 0, serialized_data, 0, sizeof(int));
		int next_dest_offset = sizeof(int);
		
		// Concatenate all the data, like shake-and-bake
        // Copy all the raw data into one large byte[] ...

        // Values first
        for (int i = 0; i < values.Count; ++i)
        {
            // Computed as a uint, but BitConverter still yields 4 bytes, the same width that
            // populate_string_dictionary reads back with ToInt32.
            uint string_length = (uint) System.Text.Encoding.UTF8.GetByteCount(values[i]);
            byte[] length_data = BitConverter.GetBytes(string_length);
            Buffer.BlockCopy(length_data, 0, serialized_data, next_dest_offset, sizeof(int));
            next_dest_offset += sizeof(int);

            byte[] string_bytes = System.Text.Encoding.UTF8.GetBytes(values[i]);
            Buffer.BlockCopy(string_bytes, 0, serialized_data, next_dest_offset, (int) string_length);
            next_dest_offset += string_bytes.Length;
        }
		
		// ... followed by keys
		for (int i = 0; i < num_entries; ++i)
		{
			int string_length = System.Text.Encoding.UTF8.GetByteCount(keys[i]);
			byte[] length_data = BitConverter.GetBytes(string_length);
			Buffer.BlockCopy(length_data, 0, serialized_data, next_dest_offset, sizeof(int));
			next_dest_offset += sizeof(int);
			
			byte[] string_bytes = System.Text.Encoding.UTF8.GetBytes(keys[i]);
			Buffer.BlockCopy(string_bytes, 0, serialized_data, next_dest_offset, string_length);
			next_dest_offset += string_bytes.Length;
		}
		
		return serialized_data;
    }
	
	/// <summary>
	/// Reads one section written by serialize_string_dictionary; values come first, then keys,
	/// paired by index.
	/// </summary>
	private static void populate_string_dictionary(byte[] raw_save_data, ref Dictionary<string, string> dictionary, ref int save_data_byte_index)
	{
		int field_count = BitConverter.ToInt32(raw_save_data, save_data_byte_index);
        // Each entry carries at least two 4-byte length prefixes, so the count may not exceed
        // Length / 8. Example: a 19-byte buffer allows at most 2 entries.
        if (field_count < 0 || field_count > (raw_save_data.Length / (2 * sizeof(int))))
        {
            return;
        }

		save_data_byte_index += sizeof(int);

        // Values
        string[] values = new string[field_count];

        for (int i = 0; i < field_count; ++i)
        {
            int string_length = BitConverter.ToInt32(raw_save_data, save_data_byte_index);
            save_data_byte_index += sizeof(int);

            byte[] string_data = new byte[string_length];
            Buffer.BlockCopy(raw_save_data, save_data_byte_index, string_data, 0, string_length);
            save_data_byte_index += string_length;

            string value = System.Text.Encoding.UTF8.GetString(string_data);
            values[i] = value;
        }
		
		// Keys
		string[] keys = new string[field_count];

		// Keys start right where the values ended, in the same order, so keys[i] belongs to
		// values[i].
		for (int i = 0; i < field_count; ++i)
		{
			int string_length = BitConverter.ToInt32(raw_save_data, save_data_byte_index);
			save_data_byte_index += sizeof(int);
			
			byte[] string_data = new byte[string_length];
			Buffer.BlockCopy(raw_save_data, save_data_byte_index, string_data, 0, string_length);
			save_data_byte_index += string_length;

			string key = System.Text.Encoding.UTF8.GetString(string_data);
			keys[i] = key;
		}
	
		// Final populate
		dictionary = new Dictionary<string, string>(field_count);
		for (int i = 0; i < field_count; ++i)
		{
			string key = keys[i];
			if (key == null)
			{
				continue;
			}
				
			string value = values[i];
			
			dictionary[key] = value;
		}
	}

	/// <summary>
	/// Gives the byte width used for value slots and for the count bound in populate_dictionary; a
	/// type that is not listed gets 0, in which case values take no bytes.
	/// </summary>
	private static int get_size_of_type<T>()
	{
		Type data_type = typeof(T);
		
		if (data_type == typeof(int))
		{
			return sizeof(int);
		}
		
		if (data_type == typeof(uint))
		{
			return sizeof(uint);
		}
		
		if (data_type == typeof(float))
		{
			return sizeof(float);
		}
		
		if (data_type == typeof(double))
		{
			return sizeof(double);
		}
		

		return 0;
	}
		
	// DEV: Source_buffer is concatenated onto target_buffer at target_offset bytes. After copying, target_buffer is offset by source_buffer.Length
	private static void concatenate_data(byte[] source_buffer, byte[] target_buffer, ref uint target_offset)
	{
		Buffer.BlockCopy(source_buffer, 0, target_buffer, (int) target_offset, source_buffer.Length);
		target_offset += (uint) source_buffer.Length;
	}
	#endregion
}
