/*
 * Empty marker messages with no data; listeners react to the message type alone.
 */
using UnityEngine;


internal class AttendEventBannerLoadedMessage : BaseMessage
{
}

internal class AttendEventAttendMessage : BaseMessage
{
}
