/*
 * Picks the one event a camera should focus on from a single frame's changes, returning a
 * FocusEventInfo, or null when nothing qualifies.
 */
using VALMEBEX.GameLogic.Character;


public class BattleSituation {
  public delegate int GetSkillId(VALMEBEX.GameLogic.Logic.EntityId eid, BehaviorTypes behavior);
  /// <summary>
  /// A kill always wins: only the first kill snapshot is used, with 45 passed as skillId. Otherwise
  /// the first behavior change, in list order, that is an ult or skill 01 to 04 in the Default
  /// action state wins, so an earlier regular skill beats a later ult. The skill id comes from the
  /// supplied delegate, and the target is EntityId.Invalid.
  /// </summary>
  public static FocusEventInfo GetFocusEventInfo(Battle.FrameChanges snapshot, GetSkillId GetSkillId) {
    foreach(var k in snapshot.KillSnapshots) {
      return new FocusEventInfo(FocusEventType.Kill, k.KillerId, k.TargetId, 45);
    }

    foreach(var b in snapshot.BehaviorChanges) {
      // Ult
      if(b.Behavior == BehaviorTypes.UseSkill_Ult && b.ActionState == VALMEBEX.GameLogic.Actions.ActionState.Default) {
        return new FocusEventInfo(FocusEventType.UltSkill, b.EntityId, VALMEBEX.GameLogic.Logic.EntityId.Invalid, GetSkillId(b.EntityId, BehaviorTypes.UseSkill_Ult));
      }
      if(b.Behavior == BehaviorTypes.UseSkill_01 ||
        b.Behavior == BehaviorTypes.UseSkill_02 ||
        b.Behavior == BehaviorTypes.UseSkill_03 ||
        b.Behavior == BehaviorTypes.UseSkill_04) {
        if(b.ActionState == VALMEBEX.GameLogic.Actions.ActionState.Default) {
          return new FocusEventInfo(FocusEventType.Skill, b.EntityId, VALMEBEX.GameLogic.Logic.EntityId.Invalid, GetSkillId(b.EntityId, b.Behavior));
        }
      }
    }

    return null;
  }

  public enum FocusEventType {
    None,
    Kill,
    UltSkill,
    Skill,
  }

  public class FocusEventInfo {
    public FocusEventType eventType;
    public VALMEBEX.GameLogic.Logic.EntityId sourceId;
    public VALMEBEX.GameLogic.Logic.EntityId targetId;
    public int skillId;

    public FocusEventInfo(FocusEventType eventType, VALMEBEX.GameLogic.Logic.EntityId sourceId, VALMEBEX.GameLogic.Logic.EntityId targetId, int skillId) {
      this.eventType = eventType;
      this.sourceId = sourceId;
      this.targetId = targetId;
      this.skillId = skillId;
    }
  }
}
