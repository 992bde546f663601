/*
 * Lets the player change whom each left-team hero targets. On enable, every alive hero gets a
 * round thumbnail placed by its logic position, scaled and clamped to a fixed frame, plus an arrow
 * to its current target. Clicks arrive as TargetingThumbClickedMessage while the popup is enabled.
 * Picking a left hero and then a right hero retargets that one hero; picking a right hero with
 * nothing selected retargets the whole left team. Pending changes are sent in a
 * TargetingPopupClosedMessage on proceed, and closing sends none. Init must run first, since
 * OnEnable reads the parent scene and the titles.
 */
using UnityEngine;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Logic;

public partial class TargetingSettingPopup : PanelBase
{
	readonly List<string> TitleStringList = new List<string>();
	SceneBattlePvE ParentScene;

    /// <summary>
    /// Logic units are multiplied by these to give pixel positions on the popup.
    /// </summary>
    const float multX = 40.0f;
    const float multY = 40.0f;

    /// <summary>
    /// Size of the frame that thumbs are kept inside: ±480 horizontally and ±212.5 vertically
    /// around the center.
    /// </summary>
    const float borderX = 480 * 2;
    const float borderY = 425 * 1;

    [SerializeField]
    UILabel TitleLabel;

    [SerializeField]
    GameObject TitleIconObj;

    [SerializeField]
    Transform thumbParent;

    [SerializeField]
    GameObject HeroThumbRoundPrefab;

    [SerializeField]
    Transform centerFrameTr;  // To calculate center position.

    [SerializeField]
    Transform arrowParent;

    [SerializeField]
    GameObject BlueArrowPrefab;

    [SerializeField]
    GameObject RedArrowPrefab;

    [SerializeField]
    GameObject LargeBlueArrowPrefab;

    /// <summary>
    /// All keyed by entity id and filled together in SetHeroThumbs; arrowObjDic keeps at most one
    /// arrow per source hero, since a second Add for the same id would throw.
    /// </summary>
    Dictionary<EntityId, GameObject> arrowObjDic;
    Dictionary<EntityId, HeroActor> actorDic;
    Dictionary<EntityId, Vector2> thumbPosDic;
    Dictionary<EntityId, HeroThumbRoundGauge> thumbDic;
    List<HeroThumbRoundGauge> EnemyThumbs;
    /// <summary>
    /// Pending target changes, one entry per source hero; a later choice for the same source
    /// replaces the earlier one.
    /// </summary>
    Dictionary<HeroActor, HeroActor> changeTargetDic;

    HeroThumbRoundGauge selectedThumb = null;
    float centerX = 0f;
    int TitleIndex = 0;

    [SerializeField]
    string OpenSoundName = string.Empty;

    [SerializeField]
    string TargetingSoundName = string.Empty;

    public void Init(SceneBattlePvE parent)
    {
        ParentScene = parent;

        TitleStringList.Clear();
        TitleStringList.Add(GameData.UITextRepository.Instance.GetText(90201));
        TitleStringList.Add(GameData.UITextRepository.Instance.GetText(90202));
        TitleStringList.Add(GameData.UITextRepository.Instance.GetText(90203));
    }

	protected override void OnEnable()
	{
		base.OnEnable();

        MessagingSystem.Instance.AttachListener(typeof(TargetingThumbClickedMessage), HandleTargetingThumbClickedMessage);

        selectedThumb = null;
        // Fresh maps are built each time the popup opens, so no choice from an earlier opening is
        // kept.
        actorDic = new Dictionary<EntityId, HeroActor>();
        thumbPosDic = new Dictionary<EntityId, Vector2>();
        thumbDic = new Dictionary<EntityId, HeroThumbRoundGauge>();
        arrowObjDic = new Dictionary<EntityId, GameObject>();
        changeTargetDic = new Dictionary<HeroActor, HeroActor>();

        SetHeroThumbs();

        GetComponent<TweenPosition>().ResetToBeginning();
        GetComponent<TweenPosition>().PlayForward();

        // Titles rotate across openings: the first opening shows title 0, then 1, then 2, and then
        // it wraps back to 0.
        TitleLabel.text = TitleStringList[TitleIndex++];
        if (TitleIndex >= TitleStringList.Count)
        {
            TitleIndex = 0;
        }

        int titleWidth = TitleLabel.width;
        // Puts the icon 5 pixels left of the centered label's left edge; e.g. a width of 101 gives
        // 101/2 = 50 in integer math, so x = -55.
        TitleIconObj.transform.localPosition = new Vector3((titleWidth / 2 * -1) - 5, TitleIconObj.transform.localPosition.y, 0f);

        SoundEffectManager.Instance.PlayClip(OpenSoundName, true);
	}

    protected override void OnDisable()
    {
        base.OnDisable();

        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(TargetingThumbClickedMessage), HandleTargetingThumbClickedMessage);
        }
    }

    void SetHeroThumbs()
    {
        NGUIService.DestroyAllChildUI(thumbParent);
        NGUIService.DestroyAllChildUI(arrowParent);

        // The center frame is moved by the same offset that is subtracted from every thumb, so the
        // frame and the thumbs stay aligned.
        centerX = CalculateCenterX();
        centerFrameTr.localPosition = new Vector3(-centerX, centerFrameTr.localPosition.y, 0f);

        EnemyThumbs = new List<HeroThumbRoundGauge>();

        // Each thumb is drawn 5 depth units above the previous one, starting at 100.
        int currentDepth = 100;

        foreach (HeroActor actor in ParentScene.ActorComponent.AliveActors)
        {
            if (actor.IsAlive == false)
            {
                continue;
            }

            GameObject obj = NGUITools.AddChild(thumbParent.gameObject, HeroThumbRoundPrefab);
            HeroThumbRoundGauge component = obj.GetComponent<HeroThumbRoundGauge>();
            component.Init(actor.HeroId, actor.SkinId, (actor.Team == TeamSide.Left) ? 1 : 2, false, VALMEBEX.GameLogic.Data.MatchTypes.None, true);

            Vector2 calculatedVector = new Vector2();
            int unitOffet = SetThumbPosition(component, actor.logicPos, centerX, out calculatedVector);

            component.SetBorderArrow(-1);
            component.SetDepth(currentDepth);
            component.SetHPGauge(actor.Team == TeamSide.Left, actor.CurrentHitPoint, actor.MaxHitPoint);
            currentDepth += 5;

            // Both calls switch selection off, so every new thumb starts unselected for either
            // value of the first argument.
            component.SetSelected(true, false);
            component.SetSelected(false, false);
            // The thumb is named after the entity id; click handling parses this name to find the
            // hero again.
            component.name = actor.EntityId.ToString();

            actorDic.Add(actor.EntityId, actor);
            thumbDic.Add(actor.EntityId, component);
            thumbPosDic.Add(actor.EntityId, calculatedVector);

            if (actor.Team == TeamSide.Right)
            {
                EnemyThumbs.Add(component);
            }
        }

        // Arrows are made in a second pass because a hero's target may get its thumb later in the
        // first pass.
        foreach (HeroActor actor in ParentScene.ActorComponent.AliveActors)
        {
            if (actor.IsAlive == false)
            {
                continue;
            }

            CreateArrow(actor, actor.Target, true);
        }
    }

    float CalculateCenterX()
    {
        bool bNeedToCenter = true;
        float min = 0;
        float max = 0;
        foreach (HeroActor actor in ParentScene.ActorComponent.AliveActors)
        {
            // If any hero lands outside ±borderX/2, the view is centered on the midpoint of the
            // leftmost and rightmost heroes. Because min and max start at 0, that span always
            // includes 0. E.g. scaled x values of -200 and 600: 600 is past 480, so the center is
            // 200.
            float xPos = actor.logicPos.x * multX;
            if ((xPos > (borderX / 2)) || (xPos < (borderX / 2 * -1)))
            {
                bNeedToCenter = false;
            }

            if ((actor.logicPos.x * multX) < min)
            {
                min = actor.logicPos.x * multX;
            }
            else if ((actor.logicPos.x * multX) > max)
            {
                max = actor.logicPos.x * multX;
            }
        }

        return bNeedToCenter ? 0f : (min + max) / 2.0f;
    }

    /// <summary>
    /// Places the thumb at the hero's logic position scaled to pixels and shifted by the center,
    /// kept inside the borderX by borderY frame; position gets the place, and the return value is
    /// how many pixels the frame pulled it in.
    /// </summary>
    int SetThumbPosition(HeroThumbRoundGauge thumb, Vector2 logicPos, float center, out Vector2 position)
    {
        Vector2 scaled = new Vector2(logicPos.x * multX - center, logicPos.y * multY);
        // E.g. logic (15, 6) with center 200 gives (400, 240); y is clamped to 212.5, and the
        // return value is 27.5 rounded to 28.
        position = new Vector2(Mathf.Clamp(scaled.x, -borderX / 2, borderX / 2), Mathf.Clamp(scaled.y, -borderY / 2, borderY / 2));
        thumb.transform.localPosition = new Vector3(position.x, position.y, 0f);
        return Mathf.RoundToInt((scaled - position).magnitude);
    }

    void CreateArrow(HeroActor sourceActor, HeroActor targetActor, bool bBasic)
    {
        // No arrow is drawn unless both heroes are alive and both have thumbs.
        if (sourceActor != null && targetActor != null
            && sourceActor.IsAlive && targetActor.IsAlive
            && thumbPosDic.ContainsKey(sourceActor.EntityId) && thumbPosDic.ContainsKey(targetActor.EntityId))
        {
            Vector2 sourcePos = thumbPosDic[sourceActor.EntityId];
            Vector2 targetPos = thumbPosDic[targetActor.EntityId];

            Vector2 diff = targetPos - sourcePos;
            float magnitude = diff.magnitude;

            // Starting arrows are blue for the left team and red for the right; an arrow for a
            // changed target uses the large blue prefab.
            var obj = NGUITools.AddChild(arrowParent.gameObject, bBasic ? ((sourceActor.Team == TeamSide.Left) ? BlueArrowPrefab : RedArrowPrefab)
                                                                         : LargeBlueArrowPrefab);

            obj.name = string.Format("arrow_{0}", sourceActor.name);
            // The sprite is stretched to the distance between the two thumbs.
            obj.GetComponent<UISprite>().height = (int)magnitude;
            // Left-team arrows sit one depth above right-team arrows.
            obj.GetComponent<UISprite>().depth = (sourceActor.Team == TeamSide.Left) ? 201 : 200;

            // Atan2 measures from the +x axis while the sprite points along +y, hence the minus
            // 90; a target straight to the right gives -90 degrees.
            float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90;
            obj.transform.localEulerAngles = new Vector3(0, 0, rot_z);
            obj.transform.localPosition = sourcePos;

            obj.GetComponent<TweenScale>().ResetToBeginning();
            obj.GetComponent<TweenScale>().PlayForward();

            arrowObjDic.Add(sourceActor.EntityId, obj);
        }
    }

    bool HandleTargetingThumbClickedMessage(BaseMessage msg)
    {
        // Returns true only when the message is a thumb click, which is then handled.
        if (msg is TargetingThumbClickedMessage)
        {
            OnClickThumb((msg as TargetingThumbClickedMessage).ThumbName);
            return true;
        }
        return false;
    }

    void OnClickThumb(string thumbName)
    {
        EntityId id = EntityId.Invalid;
        if (EntityId.TryParse(thumbName, out id))
        {
            if (thumbDic.ContainsKey(id))
            {
                OnClickThumb(thumbDic[id]);
            }
        }
    }

    void OnClickThumb(HeroThumbRoundGauge thumb)
    {
        EntityId id = EntityId.Invalid;
        if (EntityId.TryParse(thumb.name, out id))
        {
            if (actorDic.ContainsKey(id) == false)
            {
                return;
            }

            HeroActor actor = actorDic[id];

            // With nothing selected, clicking a left hero makes it the source and highlights all
            // enemy thumbs. Clicking a right hero sets it at once as the target for every
            // left-team hero.
            if (selectedThumb == null)
            {
                if (actor.Team == TeamSide.Left)
                {
                    selectedThumb = thumb;
                    thumb.SetSelected(true, true);
                    SetSelectedAllRightThumb(true);
                }
                else
                {
                    // 일괄 설정.
                    foreach (HeroActor targetActor in ParentScene.ActorComponent.LeftTeamActors)
                    {
                        SetNewTarget(targetActor.EntityId, EntityId.Parse(thumb.name));
                    }
                }
            }
            else if (actor.Team == TeamSide.Right)
            {
                // With a source selected, only a right hero completes the choice, and a click on a
                // left hero is ignored. The selection clears only if the change succeeds.
                if (SetNewTarget(EntityId.Parse(selectedThumb.name), EntityId.Parse(thumb.name)))
                {
                    selectedThumb.SetSelected(true, false);
                    SetSelectedAllRightThumb(false);
                    selectedThumb = null;
                }
            }
        }
    }

    bool SetNewTarget(EntityId sourceId, EntityId targetId)
    {
        if (actorDic.ContainsKey(sourceId) && actorDic.ContainsKey(targetId))
        {
            HeroActor soruceActor = actorDic[sourceId];
            HeroActor targetActor = actorDic[targetId];
            if (soruceActor != null && targetActor != null && soruceActor.IsAlive && targetActor.IsAlive)
            {
                // The old entry is removed first so a source can be retargeted again, since Add
                // would throw on an existing key.
                if (changeTargetDic.ContainsKey(soruceActor))
                {
                    changeTargetDic.Remove(soruceActor);
                }
                changeTargetDic.Add(soruceActor, targetActor);

                // The old arrow is destroyed so only the new large arrow remains for this source.
                if (arrowObjDic.ContainsKey(soruceActor.EntityId))
                {
                    Destroy(arrowObjDic[soruceActor.EntityId]);
                    arrowObjDic.Remove(soruceActor.EntityId);
                }
                CreateArrow(soruceActor, targetActor, false);

                return true;
            }
        }

        return false;
    }

    public void ClearTargetDic()
    {
        if (selectedThumb != null)
        {
            selectedThumb.SetSelected(true, false);
            selectedThumb = null;
            SetSelectedAllRightThumb(false);
        }

        // Dropping all maps and rebuilding puts the arrows back on each hero's current Target and
        // discards any pending changes.
        actorDic.Clear();
        thumbDic.Clear();
        thumbPosDic.Clear();
        arrowObjDic.Clear();
        changeTargetDic.Clear();

        SetHeroThumbs();
    }

    void SetSelectedAllRightThumb(bool bEnable)
    {
        foreach (HeroThumbRoundGauge component in EnemyThumbs)
        {
            component.SetSelected(false, bEnable);
        }
    }

    protected override void OnBackButtonPressed()
    {
        OnClickClose();
    }

	public void OnClickClose()
	{
        // A null map tells the listener that nothing changed.
        MessagingSystem.Instance.QueueMessage(new TargetingPopupClosedMessage(null));
		Hide ();
	}

	public void OnClickProceed()
	{
        foreach (var pair in changeTargetDic)
        {
            Debug.Log(string.Format("Changed Pair = {0} -> {1}", pair.Key.name, pair.Value.name));
        }

        SoundEffectManager.Instance.PlayClip(TargetingSoundName, true);
        // The message holds its own copy, so later clearing of changeTargetDic does not change
        // what was sent.
        MessagingSystem.Instance.QueueMessage(new TargetingPopupClosedMessage(changeTargetDic));
		Hide ();
	}


}
