using UnityEngine;

/// <summary>
/// Asks the battle background to play a clip on one of its child objects. Both values are fixed at
/// construction.
/// </summary>
internal class BackgroundPlayAnimationMessage : BaseMessage
{
    public BackgroundPlayAnimationMessage(string objectName, string animName)
    {
        ObjectName = objectName;
        AnimName = animName;
    }

    /// <summary>
    /// 배경 하위 오브젝트
    /// </summary>
    public string ObjectName
    { 
        get;
        private set;
    }

    /// <summary>
    /// 재생할 애니메이션 클립 이름
    /// </summary>
    public string AnimName    
    { 
        get;
        private set;
    }
}
