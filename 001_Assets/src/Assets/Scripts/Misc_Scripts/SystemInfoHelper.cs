/*
 * Extracts the numeric OS version from Unity's SystemInfo.operatingSystem and compares it with
 * dotted version strings. get_os_version_number keeps the text after the last space; on Android it
 * first strips the "Android OS " prefix and cuts at the next space. The other methods split that
 * result on dots.
 */
using UnityEngine;

public static class SystemInfoHelper
{

	public static string get_os_version_number()
	{                                        
		string os_unity = SystemInfo.operatingSystem;
		
		if (Platforms.platform == Platform.ANDROID)
		{
			os_unity = os_unity.Replace("Android OS ", string.Empty);
			// Keeps only the text before the first remaining space, which is the version number.
			os_unity = os_unity.Substring(0, os_unity.IndexOf(' '));
		}
		
		string number = string.Empty;
		
		char[] chars = new char[os_unity.Length];
		
		// Walks backwards to the last space, collecting characters in reverse, then reverses them;
		// for example, "iPhone OS 12.1" yields "12.1".
		for (int i = os_unity.Length - 1; i >= 0; --i)
		{
			if (os_unity[i] == ' ')
			{
				break;
			}
			
			number += os_unity[i].ToString();
		}
		
		chars = number.ToCharArray();
		
		System.Array.Reverse(chars);
		
		return new string(chars);
	}
	
	public static int get_os_version_subset(int set)
	{
		string os = get_os_version_number();
		
		string[] split = os.Split(new char[] { '.' });
		
		// Returns -1 for an index outside the parts; a non-numeric part parses to 0.
		if (set >= split.Length || set < 0f)
		{
			return -1;
		}
		
		int int_set = 0;
		
		int.TryParse(split[set], out int_set);
		
		return int_set;
	}
	
	public static int get_number_of_os_version_sets()
	{
		string os = get_os_version_number();
		
		string[] split = os.Split(new char[] { '.' });
		
		return split.Length;
	}
	
	public static bool is_os_version_greater_or_equal_to_this_version(string ver)
	{
		if (string.IsNullOrEmpty(ver))
		{
			return false;
		}
		
		string[] split = ver.Split(new char[] { '.' });
		
		int[] int_split = new int[split.Length];
		
		for (int i = 0; i < split.Length; ++i)
		{
			// OS parts past the end come back as -1 and are clamped to 0, so OS "12" compared with
			// "12.0" counts as equal.
			int_split[i] = Mathf.Max(0, SystemInfoHelper.get_os_version_subset(i));
		}
		
		for (int j = 0; j < split.Length; ++j)
		{
			int temp_ver_set = 0;
			
			int.TryParse(split[j], out temp_ver_set);
			
			// The first differing part from the left decides, and all-equal returns true; for
			// example, OS 10.3 against "10.2.5" gives 10 equal, then 3 > 2, so true.
			if (int_split[j] < temp_ver_set)
			{
				return false;
			}
			else if (int_split[j] > temp_ver_set)
			{
				return true;
			}
		}
		
		return true;
	}
}
