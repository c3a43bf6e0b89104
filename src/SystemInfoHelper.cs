#if UNITY_EDITOR
using UnityEditor;
#endif

using System;
using UnityEngine;

/// <summary>
/// Methods for inspecting common system info with
/// standard Unity variables and functions.
/// </summary>
public static class SystemInfoHelper
{
	/// <summary>
    /// Returns the os version number in the format of the OS string.
    /// </summary>
    /// <returns></returns>
	public static string get_os_version_number()
	{
		string os = SystemInfo.operatingSystem;

		if (Platforms.platform == Platform.Android)
		{
			os = os.Replace("Android OS ", string.Empty);
			os = os.Substring(0, os.IndexOf(' '));
		}

        string reverse = string.Empty;

		char[] char_array = new char[os.Length];

		for (int i = os.Length - 1; i >= 0; i--)
		{
			if (os[i] == ' ')
				break;
			
			reverse += os[i];
		}
		
		char_array = reverse.ToCharArray();

		Array.Reverse(char_array);

        return new string(char_array);
	}

    /// <summary>
    /// Returns an int from the subset of the os version number set. For example, OS 8.&lt;0&gt;.4 would be 0.
    /// </summary>
    /// <param name="set"></param>
    /// <returns></returns>
	public static int get_os_version_subset(int set)
	{
        string ver = get_os_version_number();

        string[] version_number_subsets = ver.Split('.');

		if (set >= version_number_subsets.Length || set < 0)
			return -1;

		int num = 0;

		Int32.TryParse(version_number_subsets[set], out num);

        return num;
	}
	
    /// <summary>
    /// Return the number of subsets in this os version.
    /// </summary>
    /// <returns></returns>
	public static int get_number_of_os_version_sets()
	{
        string os = get_os_version_number();

        string[] subsets = os.Split('.');

		return subsets.Length;
	}

    /// <summary>
    /// Return if the os is greater than or equal to the passed in version. If it is null or empty, it returns false.
    /// </summary>
    /// <param name="ver"></param>
    /// <returns></returns>
    public static bool is_os_version_greater_or_equal_to_this_version(string ver)
    {
        if (String.IsNullOrEmpty(ver))
        {
            return false;
        }

        string[] subsets = ver.Split('.');

        int[] os_subset = new int[subsets.Length];
        for (int i = 0; i < subsets.Length; i++)
        {
            os_subset[i] = Mathf.Max(0, SystemInfoHelper.get_os_version_subset(i)); // a part the OS lacks reads as 0
        }

        for (int i = 0; i < subsets.Length; i++)
        {
            int curr = 0;
            Int32.TryParse(subsets[i], out curr);

            if (os_subset[i] < curr)
                return false;
            else if (os_subset[i] > curr)
                return true;
        }

        // They are == to each other.
        return true;
    }
}
