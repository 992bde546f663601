using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VALMEBEX.GameLogic.Character
{
    /// <summary>
    /// Json.NET writes and reads member names, so renaming a member breaks existing JSON.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum HeroSkillProperty
    {
        None,
        ReuseCoolTime,
        CoolTime,
        ProjectileRange,
        Invalid,

        // Client-only members (item/skill texts): the battle logic does not use them.
        Hit,
    }
}
