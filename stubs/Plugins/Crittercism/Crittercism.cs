// Stand-in for the Crittercism crash-report SDK: breadcrumbs are logged.
using UnityEngine;

public static class Crittercism
{
	public static void LeaveBreadcrumb(string breadcrumb)
	{
		Debug.Log("Crittercism breadcrumb: " + breadcrumb);
	}
}
