using UnityEngine;

/// <summary>
/// Header token keys kept on the device (PlayerPrefs), one per account and index.
/// </summary>
public static class HeaderTokenKeys
{
	public static void DeleteKey(int accountId, int index)
	{
		PlayerPrefs.DeleteKey(string.Format("HeaderToken_{0}_{1}", accountId, index));
	}
}
