/*
 * Message types for conquest sends and finishes; the finish message carries a conquest id that
 * cannot be changed after construction.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

class ConquestSendMessage : BaseMessage {

}

class ConquestFinishMessage : BaseMessage
{
	public ConquestFinishMessage(int id)
	{
		ConquestId = id;
	}
	
	public int ConquestId { get;  private set; }
}
