/*
 * Message carrying the rune type, grade and clicked piece widget; an active RuneAssemblePopup
 * turns it into a piece selection.
 */
using VALMEBEX.GameLogic.Items;

public class RunePieceSelectedMessage : BaseMessage
{
    public RuneType runePieceType;
    public RuneGrade runePieceGrade;
    public RunePieceForAssemble runePieceObject;

    public RunePieceSelectedMessage(RuneType type, RuneGrade grade, RunePieceForAssemble runePieceObj)
    {
        this.runePieceType = type;
        this.runePieceGrade = grade;
        this.runePieceObject = runePieceObj;
    }
}
