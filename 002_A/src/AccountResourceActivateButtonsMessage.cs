/*
 * A BaseMessage subclass with no fields of its own, built through the base constructor.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;

internal class AccountResourceActivateButtonsMessage : BaseMessage
{
    public AccountResourceActivateButtonsMessage() : base()
    {

    }
}
