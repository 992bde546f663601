using UnityEngine;

/// <summary>
/// The platform's name in asset bundle and patch file names: "ios" on iPhone, "android" on
/// Android, else "standalone".
/// </summary>
public static class PlatformNaming
{
	public static string SupportedName(RuntimePlatform platform)
	{
		switch (platform)
		{
			case RuntimePlatform.IPhonePlayer:
				return "ios";
			case RuntimePlatform.Android:
				return "android";
			default:
				return "standalone";
		}
	}
}
