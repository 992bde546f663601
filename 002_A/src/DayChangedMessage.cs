/*
 * Message that carries the server time at which a day change was seen.
 */
using System;
using UnityEngine;

class DayChangedMessage : BaseMessage
{
	public DayChangedMessage(DateTime today)
	{
        Today = today;
	}

    public DateTime Today { get; private set; }
}
