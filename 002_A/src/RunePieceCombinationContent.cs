/*
 * Message types for choosing a rune-piece conversion target and reporting the result.
 * RunePieceConversionTargetInfo bundles the target type, hero type and hero index. The selected
 * message builds one of these from its constructor arguments, and the complete message carries
 * only the resulting hero index.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Items;
using UnityEngine;

public class RunePieceConversionTargetInfo
{
    public RunePieceConversionTargetHeroUnit.RunePieceConversionTargetType TargetType;
    public VALMEBEX.GameLogic.Character.HeroTypes HeroType;
    public int HeroIdx;

    public RunePieceConversionTargetInfo(RunePieceConversionTargetHeroUnit.RunePieceConversionTargetType tagerType, VALMEBEX.GameLogic.Character.HeroTypes heroType, int heroIndex)
    {
        TargetType = tagerType;
        HeroType = heroType;
        HeroIdx = heroIndex;
    }

    /// <summary>
    /// The parameterless constructor leaves every field at its default value.
    /// </summary>
    public RunePieceConversionTargetInfo() { }
}

public class RunePieceConversionTargetSelectedMessage : BaseMessage
{
    public RunePieceConversionTargetInfo info;

    public RunePieceConversionTargetSelectedMessage(RunePieceConversionTargetHeroUnit.RunePieceConversionTargetType tagerType, VALMEBEX.GameLogic.Character.HeroTypes heroType, int heroIndex)
    {
        // A new info object is created for each message, so listeners get their own instance.
        info = new RunePieceConversionTargetInfo(tagerType, heroType, heroIndex);
    }
}

public class RunePieceConversionCompleteMessage : BaseMessage
{
    public int resultHeroIndex;

    public RunePieceConversionCompleteMessage(int heroIndex)
    {
        resultHeroIndex = heroIndex;
    }
}
