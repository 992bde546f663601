using UnityEngine;

/// <summary>
/// The app's own facts that requests and the customer service page carry: its version as a
/// number (Application.version without the dots, "1.0.0" is 100), its OS and the NPA code of the
/// signed-in account.
/// </summary>
public static class ApplicationInfo
{
	private static string npaCode = string.Empty;

	public static int ApplicationVersion()
	{
		int version;
		return int.TryParse(Application.version.Replace(".", string.Empty), out version) ? version : 0;
	}

	public static bool IsIos()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static string OSName()
	{
		return IsIos() ? "iOS" : "Android";
	}

	public static void SetNPACode(string code)
	{
		npaCode = code;
	}
}
