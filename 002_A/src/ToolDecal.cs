/*
 * Shows a ground decal for the range of a hero's skill. SetDecal rebuilds the decal when the actor
 * or skill name changes. CreateDecal reads the skill data at level 0 to get an angle and radius,
 * instantiates a decal prefab, and attaches a FanShapedPlane mesh to it. UpdateDecal is what
 * places the decal, either on the actor or at a given point, and it always forces the given
 * height.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;


public class ToolDecal
{
    private HeroActor actor = null;
    private string skillName = null;
    private GameObject decalObject = null;
    private Vector3 targetAngles = Vector3.zero;

    /// <summary>
    /// When true, UpdateDecal makes the decal follow the actor. When false, the decal goes to the
    /// passed point with the angles captured at creation.
    /// </summary>
    private bool decalBaseOnSource = false;
    public void UpdateDecal(Vector3 targetPos, float _decalHeight)
    {
        if (decalObject != null && actor != null && decalBaseOnSource)
        {
            decalObject.transform.position = actor.gameObject.transform.position;
            decalObject.transform.localEulerAngles = actor.gameObject.transform.localEulerAngles;
        }
        else if (decalObject != null && decalBaseOnSource == false)
        {
            decalObject.transform.position = targetPos;
            decalObject.transform.localEulerAngles = targetAngles;
        }
        if (decalObject == null)
            return;

        // Height is overridden after either placement branch, so only X and Z come from the actor
        // or the target point.
        decalObject.transform.position = new Vector3(decalObject.transform.position.x, _decalHeight, decalObject.transform.position.z);
        
    }

    public void SetDecal(HeroActor newActor, string newSkillName)
    {
        // The decal is rebuilt when there is no actor yet, the stored name is empty, or either
        // value differs. Passing the same actor and skill again does nothing. Any old decal is
        // destroyed first.
        if (actor == null || string.IsNullOrEmpty(skillName) || actor != newActor || skillName != newSkillName)
        {
            if (decalObject != null)
                GameObject.Destroy(decalObject);
            actor = newActor;
            skillName = newSkillName;

            CreateDecal();
        }
    }

    private void CreateDecal()
    {
        if (actor == null)
            return;

        SkillVisualData skillEffectData = actor.EffectRepository.GetSkillEffectData(skillName);
        if (skillEffectData == null)
            return;

        // Level is fixed at 0, so every per-level list below is read at index 0.
        int level = 0;
        SkillData skillData = SkillDataRepository.Instance.Find(skillEffectData.SkillId);

        AreaSkillData areaSkill = skillData as AreaSkillData;
        ProjectileSkillData projectileSkillData = skillData as ProjectileSkillData;
        if (areaSkill != null) { }
        else if (projectileSkillData != null)
        {
            // Projectile skills with no splash radius at level 0 get no decal, and skills that are
            // neither area nor projectile are skipped.
            if ( projectileSkillData.SplashRadiusByLevel.Count == 0 || projectileSkillData.SplashRadiusByLevel[level] == 0)
                return;
            
        }
        else
        {
            return;
        }

        ShapeTypes type = ShapeTypes.Fan;

        float angle = 0;
        float radius = 0;
        
        // A fan area gives its angle and radius, and a circle area gives 360 degrees. Any other
        // area type leaves both values at 0.
        if (areaSkill != null)
        {
            FanAreaSkillData fanArea = areaSkill as FanAreaSkillData;
            if (fanArea != null)
            {
                angle = fanArea.AngleByLevel[level];
                radius = fanArea.RadiusByLevel[level];
            }
            CircleAreaSkillData circleArea = areaSkill as CircleAreaSkillData;
            if (circleArea != null)
            {
                angle = 360;
                radius = circleArea.RadiusByLevel[level];
            }
        }
        else if(projectileSkillData != null)
        {
            type = ShapeTypes.Fan;
            angle = 360;
            // A projectile skill uses its width at level 0 as the radius of a full circle.
            radius = projectileSkillData.WidthByLevel[level];
        }
        switch (type)
        {
            
            case ShapeTypes.Fan:
            case ShapeTypes.Freeform:
                decalBaseOnSource = type == ShapeTypes.Freeform;
                GameObject decalPrefab = (UnityEngine.Resources.Load("EffectTool/FanShapedDecal") as GameObject);
                if (decalPrefab == null)
                    return;

                decalObject = (GameObject)GameObject.Instantiate(decalPrefab
                    , Vector3.zero, actor.gameObject.transform.rotation);
                if (decalObject == null)
                    return;

                FanShapedPlane fanPlane = decalObject.AddComponent<FanShapedPlane>();
                fanPlane.angle = angle;
                fanPlane.size = radius;
                // One slice per whole degree. An angle of 360 gives 360 triangles over 362
                // vertices.
                fanPlane.slices = (int)angle;
                // The mesh is built and uploaded immediately instead of waiting for the
                // component's Start.
                fanPlane.CreateMesh();
                fanPlane.UpdateMesh();
                break;


        }
        if (decalObject == null)
            return;

        // These angles are used by UpdateDecal when the decal is not based on the source.
        targetAngles = actor.gameObject.transform.localEulerAngles;
    }
}
