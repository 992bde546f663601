/*
 * Holds one mail entry as a string key and value pair.
 */
using UnityEngine;

public class MailInfo
{
	public MailInfo()
	{
	}

	public string Key
	{
		get;
		set;
	}

	public string Value
	{
		get;
		set;
	}
}
