/*
 * Two message types that carry no data and act only as signals.
 */
using UnityEngine;

class ProfileThumbChangeMessage : BaseMessage
{
  public ProfileThumbChangeMessage() { }
}

class GamePlatformConnectedMessage : BaseMessage
{
  public GamePlatformConnectedMessage() { }
}
