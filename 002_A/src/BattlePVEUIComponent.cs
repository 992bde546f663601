/*
 * Drives the battle screen's UI for a PvE stage. Initialize must run first: it fills the title,
 * binds ally and enemy portraits in team order, marks each side's top damage dealer, and resets
 * the repeat and change-target widgets. During play, ApplyLogicUpdate refreshes the change-target
 * cooldown and UpdateTopPanel recomputes the star rating every 30 frames. It compares the new
 * rating with the one kept in starCount to pick a star-loss animation. Other overrides show or
 * hide the card info panel, the pause popup, the boss warning and the result popup.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using DG.Tweening;

public class BattlePVEUIComponent : BattleUIComponent {
	/// <summary>
	/// Parent cast to SceneBattlePvE. If Parent is another type this stays null, and
	/// UpdateChangeTargetButton then does nothing.
	/// </summary>
	SceneBattlePvE sceneParent = null;
	
	[SerializeField] UILabel UI_Title = null;
	/// <summary>
	/// Filled in the order of LeftTeamActors, so it needs at least as many entries as the left team
	/// has actors. Otherwise indexing throws.
	/// </summary>
	[SerializeField] HeroPortrait[] AllyPortraits = null;
	[SerializeField] HeroPortrait[] EnemyPortraits = null;
	[SerializeField] UIGrid AllyPortraitGrid = null;
	[SerializeField] UIGrid EnemyPortraitGrid = null;
	[SerializeField] GameObject[] PVEStars = null;
	[SerializeField] GameObject StarCenterPanel = null;
	[SerializeField] GameObject CardInfoPanel = null;
	[SerializeField] GameObject StageRepeatPanel = null;
	[SerializeField] UILabel StageRepeatRemainCount = null;
    [SerializeField]
    UILabel ChangeTargetRemainLabel = null;
    [SerializeField]
    UISprite ChangeTargetRemainScreen = null;
    [SerializeField] 
    GameObject ChangeTargetButtonEffect = null;

	/// <summary>
	/// Star rating from the previous recompute. UpdateTopPanel compares it with the new value to
	/// decide whether a loss animation plays.
	/// </summary>
	int starCount = 0;
    /// <summary>
    /// When set, the next UpdateTopPanel call recomputes stars whatever the frame, then clears the
    /// flag.
    /// </summary>
    public bool ForceUpdateTimeLabel = false;

    // 스테이지 퀘스트
    public override void Initialize(SceneBattle _parent, VALMEBEX.GameLogic.Data.MatchSetting setting)
	{
		// Checked before base.Initialize, so a null setting leaves the base and the UI untouched.
		if (setting == null)
			throw new System.ArgumentNullException("setting");

		base.Initialize(_parent, setting);
		
        sceneParent = Parent as SceneBattlePvE;
        
		//title
		PVEStageTable stageInfo = PVEStageCSVRepository.Instance.Find(GamePlayer.Instance.selectedStage);
		if(GamePlayer.Instance.selectedStage != 0 && stageInfo != null)
		{
            PVEAreaTable areaInfo = GameData.PVEAreaRepository.Instance.Find(stageInfo.idArea);

            if (areaInfo == null)
            {
                // Falls back to the event dungeon lookup when the area is not a regular one. If
                // that also fails, areaInfo stays null and the title uses an empty area name.
                GamePlayer.Instance.EventComponent.TryGetEventDungeon(stageInfo.idArea, false, out areaInfo);
            }

            // Digits of idStage from the fifth on are parsed as the stage number. For example
            // 10010005 gives "0005", then 5, so the title reads "AreaName - 5". An id with fewer
            // than five digits makes the parse throw.
            string stageTitle =
				string.Format("{0} - {1}", (areaInfo != null) ? areaInfo.AreaName : string.Empty, int.Parse(stageInfo.idStage.ToString().Substring(4)));
			
			UI_Title.text = stageTitle;
		}
		else
		{
			UI_Title.text = "Stage Not Found";
		}
		
		//Ally, Enemy
		{
			int idx = 0;
			// MVP tracking uses a strict greater-than. Ties keep the earlier portrait, and when
			// every hero dealt zero damage no ace marker is shown.
			int mvpIndex = -1;
			int mvpDamage = 0;
			
			foreach(var hero in Parent.ActorComponent.LeftTeamActors)
			{
				AllyPortraits[idx].Initialize(hero, _parent, false); //not to show hp bar
				
				//ally mvp setting
				var info = Parent.LogicComponent.Summary.LeftTeam.Heroes.FirstOrDefault(h => h.InstanceId == hero.EntityId);
				if(info != null && info.TotalAttackGiven > mvpDamage)
				{
					mvpIndex = idx;
					mvpDamage = info.TotalAttackGiven;
				}
				
				idx = idx + 1;
			}
			if(mvpIndex >= 0)
				AllyPortraits[mvpIndex].ShowAceMarker(true);
			
			// The same counters are reused for the enemy side, so they are reset here.
			idx = 0;
			mvpIndex = -1;
			mvpDamage = 0;
			
			foreach(var hero in Parent.ActorComponent.RightTeamActors)
			{
				EnemyPortraits[idx].Initialize(hero, _parent, false); //not to show hp bar
				
				//emeny mvp seeting
				var info = Parent.LogicComponent.Summary.RightTeam.Heroes.FirstOrDefault(h => h.InstanceId == hero.EntityId);
				if(info != null && info.TotalAttackGiven > mvpDamage)
				{
					mvpIndex = idx;
					mvpDamage = info.TotalAttackGiven;
				}
				
				idx = idx + 1;
			}
			if(mvpIndex >= 0)
				EnemyPortraits[mvpIndex].ShowAceMarker(true);
		}
		
		// Called after every portrait is initialized so each grid lays out its filled children.
		AllyPortraitGrid.Reposition();
		EnemyPortraitGrid.Reposition();
		
		//star system
        starCount = 3;  //has 3 start at the start
        
        ForceUpdateTimeLabel = false;

        //Disable pause button if tutorial mode
        if (Button_Pause != null)
        {
            // The pause button is visible only when no tutorial is running (id 0 or below).
            Button_Pause.SetActive(TutorialManager.Instance.GetCurrentTutorialId() <= 0);
        }

		//초기화
		if(CardInfoPanel != null)
			CardInfoPanel.GetComponent<UITweener>().ResetToBeginning();
			
		// The repeat panel shows only while a repeat run is active.
		if(StageRepeatPanel)
			StageRepeatPanel.SetActive(GamePlayer.Instance.PVEComponent.RepeatCount > 0);
			
		if(StageRepeatRemainCount)
		{
			// Remaining repeats are 11 minus RepeatCount, for example RepeatCount 3 shows 8,
			// inserted into UI text 10230.
			int repeatCount = 11 - GamePlayer.Instance.PVEComponent.RepeatCount;
			StageRepeatRemainCount.text = GameData.UITextRepository.Instance.GetText(10230, new string[] { repeatCount.ToString() });
		}
        
        // Puts the change-target widgets in their ready state. The first logic update replaces
        // this with the real cooldown.
        if(ChangeTargetRemainScreen)
            ChangeTargetRemainScreen.alpha = 0f;

        if (ChangeTargetRemainLabel)
            ChangeTargetRemainLabel.text = string.Empty;

        if (ChangeTargetButtonEffect)
            ChangeTargetButtonEffect.SetActive(true);
    }


    /// <summary>
    /// Needs all four references; if any is missing, nothing changes. The difference between the
    /// frame where change-target becomes available and the current logic frame drives the display.
    /// </summary>
    void UpdateChangeTargetButton()
    {
        if (sceneParent && ChangeTargetRemainScreen && ChangeTargetRemainLabel && ChangeTargetButtonEffect)
        {
            int l = Parent.LogicComponent.Battle.Frame;

            int coolFrame = sceneParent.ChangeTargetAvailableFrame;
            int diff = coolFrame - l;

            if (diff > 0)
            {
                ChangeTargetRemainScreen.alpha = 1f;

                // Rounded up at 30 frames per second. A diff of 31 shows 2, 30 shows 1, 1 shows 1.
                int remainSecond = (int)System.Math.Ceiling(diff / 30f);

                ChangeTargetRemainLabel.text = remainSecond.ToString();

                ChangeTargetButtonEffect.SetActive(false);
            }
            else
            {
                // A diff of zero or less counts as ready: the overlay and number are hidden and
                // the button effect returns.
                ChangeTargetRemainScreen.alpha = 0f;
                ChangeTargetRemainLabel.text = string.Empty;

                ChangeTargetButtonEffect.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs the base update first, then refreshes the cooldown display every logic update.
    /// </summary>
    public override void ApplyLogicUpdate(Battle.FrameChanges fullSnapshot)
	{
		base.ApplyLogicUpdate(fullSnapshot);

        UpdateChangeTargetButton();
    }
	
	public override void UpdateTopPanel(int currentFrame)
	{
		base.UpdateTopPanel(currentFrame);
		
		// True on frames 1, 31, 61 and so on, so stars are recomputed once per 30 frames unless
		// forced.
		if(currentFrame % 30 == 1 || ForceUpdateTimeLabel)
		{
            ForceUpdateTimeLabel = false;

			//star setting
            int prevStar = starCount;
			var timespan = VALMEBEX.GameLogic.Services.TimeService.LogicFrameToTimeSpan(currentFrame);
            PVEStageTable stageInfo = PVEStageCSVRepository.Instance.Find(GamePlayer.Instance.selectedStage);
			// Only living heroes on the left team count toward the star rating.
			int aliveCharaCount = Parent.LogicComponent.Battle.BattleSummary.LeftTeam.Heroes.Count(h => !h.IsDead);
			starCount = TimeLogicUtility.CalculateStar(stageInfo, timespan, aliveCharaCount);
			
			// Star 0 is never toggled here. Entries 1 and 2 show the second and third stars, so
			// the array needs at least three entries.
			PVEStars[1].SetActive(starCount >= 2);
			PVEStars[2].SetActive(starCount >= 3);
			
			//animate
			if(StarCenterPanel != null)
			{
				Animator animator = StarCenterPanel.GetComponent<Animator>();
				if(animator != null)
				{
					// Checks run from the top. A drop from 3 to 2 plays Center_Star_3, and a drop
					// from 3 straight to 1 matches the second check and plays Center_Star_2 only.
					if(prevStar > 2 && starCount == 2)
					{
						animator.Play("Center_Star_3");
					}
					else if(prevStar > 1 && starCount == 1)
					{
						animator.Play("Center_Star_2");
					}
					else if(prevStar > 0 && starCount == 0)
					{
						animator.Play("Center_Star_1");
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Searches allies first, then enemies, and returns the first portrait whose OwnerId matches,
	/// or null.
	/// </summary>
	internal override HeroPortrait FindPortrait(VALMEBEX.GameLogic.Logic.EntityId id)
	{
		for(int i = 0; i < AllyPortraits.Length; ++i)
		{
			if(AllyPortraits[i].OwnerId == id)
			{
				return AllyPortraits[i];
			}
		}
		
		for(int i = 0; i < EnemyPortraits.Length; ++i)
		{
			if(EnemyPortraits[i].OwnerId == id)
			{
				return EnemyPortraits[i];
			}
		}
		
		return null;
	}
	
	public override void ShowResultPopup()
	{
        // Usage counts and the summary are handed over before the result popup opens.
        CombatGuideUtility.Instance.SetPvEResultParam(Parent.CardUsedCount, Parent.TargetingUsedCount, Parent.LogicComponent.Battle.BattleSummary);

        // 결과 화면
        PvEStageParam param = new PvEStageParam()
        {
            StageId = GamePlayer.Instance.selectedStage,
            CompleteQuestId = GamePlayer.Instance.MissionComponent.DelayedQuestId,
            WaveCount = 0,
        };

        SceneManager.Instance.ShowPopup<SceneCommonPVEResult>
        (
            PopupType.StageResultPVE,
            /*callBackOnLoaded*/ result =>
            {
                // Runs once the popup has loaded. Wave count is passed as 0 and the delayed quest
                // id comes from the mission component.
                result.Init(
                    Parent.LogicComponent.Summary
                    , GamePlayer.Instance.PvERewards
                    , GamePlayer.Instance.selectedStage
                    , 0
                    , GamePlayer.Instance.MissionComponent.DelayedQuestId
                    , Parent.ReservedRankUpInfo
                );
            },
            /*grabInput*/false
        );
    }
	
	public override void ShowPortraitArrows(bool bEnable, VALMEBEX.GameLogic.Logic.TargetSide side)
	{
		for(int i = 0; i < AllyPortraits.Length; ++i)
		{
			var heroPortrait = AllyPortraits[i];
			if(heroPortrait != null)
			{
				// An arrow appears only on living portraits of the chosen side. Calling with
				// bEnable false clears every arrow.
				heroPortrait.ShowTargetArrow(bEnable && side == VALMEBEX.GameLogic.Logic.TargetSide.Ally && !heroPortrait.IsDead);
			}
		}
		for(int i = 0; i < EnemyPortraits.Length; ++i)
		{
			var heroPortrait = EnemyPortraits[i];
			if(heroPortrait != null)
			{
				heroPortrait.ShowTargetArrow(bEnable && side == VALMEBEX.GameLogic.Logic.TargetSide.Enemy && !heroPortrait.IsDead);
			}
		}
	}

	// 전술카드 설명 팝업
	public override void ShowCardInfoPanel(int cardId, float autoHideTime = 0)
	{
		if (CardInfoPanel == null)
			return;

		// Both the info row and the card data must exist; otherwise the panel is left as it is.
		StrategyCardInfoCSV stategyCardInfoCsv = A.CS_StrategyCardInfoCsvRepositories.instance.Find(cardId);
		VALMEBEX.GameLogic.Data.CardData cardData = VALMEBEX.GameLogic.Data.CardDataRepository.Instance.Find(cardId);

		if (stategyCardInfoCsv != null && cardData != null)
		{
			if (CardInfoPanel.transform.FindChild("Card/Texture") != null)
			{
				UITexture cardTexture = CardInfoPanel.transform.FindChild("Card/Texture").GetComponent<UITexture>();
				cardTexture.mainTexture = ResourceWrapper.Load(stategyCardInfoCsv.ResDir, typeof(Texture)) as Texture;
			}
			if (CardInfoPanel.transform.FindChild("Card/name") != null)
			{
				UILabel cardName = CardInfoPanel.transform.FindChild("Card/name").GetComponent<UILabel>();
				cardName.text = stategyCardInfoCsv.Name;
			}
			if (CardInfoPanel.transform.FindChild("Card/desc") != null)
			{
				UILabel cardDesc = CardInfoPanel.transform.FindChild("Card/desc").GetComponent<UILabel>();
				
				// Literal backslash-n becomes a space and colour tags become brackets.
				// "[FFE400]30%[-] up" turns into "(30%) up".
				string replace = stategyCardInfoCsv.Desc.Replace("\\n", " ");
				replace = replace.Replace("[FFE400]", "(");
				replace = replace.Replace("[-]", ")");
                
                cardDesc.text = replace;
			}

			// Slides the panel to world Y -1 over 0.25 s. HideCardInfoPanel moves it back to -1.5
			// with the same ease.
			CardInfoPanel.transform.DOMoveY(-1f, 0.25f).SetEase(Ease.OutQuad);

			// A time of zero or less keeps the panel up until HideCardInfoPanel is called.
			if (autoHideTime > 0)
				StartCoroutine(DelayedHideInfoPanel(autoHideTime));
		}
	}

	public override void HideCardInfoPanel()
	{
		CardInfoPanel.transform.DOMoveY(-1.5f, 0.25f).SetEase(Ease.OutQuad);
	}

	/// <summary>
	/// Waits the given seconds, then slides the card info panel out.
	/// </summary>
	IEnumerator DelayedHideInfoPanel(float delay)
	{
		yield return new WaitForSeconds(delay);

		HideCardInfoPanel();
	}

	/// <summary>
	/// After the delay, only the select effect whose index equals colorIndex stays active. Each
	/// effect is moved to the card's TweenPosition target. A negative colorIndex leaves the effects
	/// unchanged.
	/// </summary>
	IEnumerator ShowCardEffectCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);

		VALMEBEX.GameLogic.Data.CardData cardData = VALMEBEX.GameLogic.Data.CardDataRepository.Instance.Find(activeCardInfo.CardId);

		if (activeCardInfo != null && CardSelectEffects != null)
		{
			if (activeCardInfo.colorIndex >= 0)
			{
				for (int i = 0; i < CardSelectEffects.Length; i++)
				{
					CardSelectEffects[i].SetActive(i == activeCardInfo.colorIndex);

					TweenPosition tween = activeCardInfo.GameObj.GetComponent<TweenPosition>();
					if (tween != null)
					{
						CardSelectEffects[i].transform.localPosition = tween.to;
					}
				}
			}
		}
	}

	/// <summary>
	/// Holds bCardPlayEffectPlaying true for one second, then plays the given tween backwards.
	/// </summary>
	IEnumerator ShowCardPlayEffectCoroutine(UITweener tween)
	{
		bCardPlayEffectPlaying = true;

		yield return new WaitForSeconds(1);

		bCardPlayEffectPlaying = false;
		tween.PlayReverse();
	}

	internal void OnClickCancelRepeat()
	{
		// Zeroing the count ends the repeat run, and hiding the panel matches what Initialize
		// would show for zero.
		GamePlayer.Instance.PVEComponent.RepeatCount = 0;
		StageRepeatPanel.SetActive(false);
	}

    public override void ShowGamePausedPopup()
    {
        // No pause popup during a tutorial, matching the pause button hidden in Initialize.
        if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
        {
            return;
        }

        PVEStageTable currentStageTable = PVEStageCSVRepository.Instance.Find(GamePlayer.Instance.selectedStage);
        if (GamePlayer.Instance.selectedStage != 0 && currentStageTable != null)
        {
            // The quit cost is the stage's energy cost times Pve_Pause_Rate percent, rounded down.
            // For example a cost of 6 at 50 gives 3, and a missing constant gives 0.
            int percent = GameConstantSQLiteRepository.Instance.GetInt("Pve_Pause_Rate", 0);
            float penaltyRate = (float)percent / 100f;
            int requiredLifeForQuit = Mathf.FloorToInt(GamePlayer.Instance.PVEComponent.GetExploreConsumeEnergy(currentStageTable) * penaltyRate);
            // The two delegates either call ResumeGame or GoOutToPrevScene on Parent.
            SceneManager.Instance.ShowOkCancelPopup(10222, requiredLifeForQuit.ToString(), string.Empty
				, new EventDelegate(this.Parent, "ResumeGame"), new EventDelegate(this.Parent, "GoOutToPrevScene"));

            // 바텀에 있는 버튼에 포커스를 주는 것이 아니라, PopUp에 있는 버튼에 포커스를 주도록.
            SceneCommonMsgPopup scene = Object.FindObjectOfType<SceneCommonMsgPopup>();

            if (scene != null)
            {
                scene.bDefaultIsOkButton = true;
            }
        }
    }

    public override void ShowBossWarning()
    {
        //0번 오른쪽 히어로(적)가 있다는 가정하에 구현해 놓았음
        Battle.Hero2 heroInfo = Parent.LogicComponent.Battle.RightTeam.Members.First();

        if(heroInfo == null)
        {
            return;
        }
        
        string sAreaName = string.Empty;
        PVEStageTable stageInfo = PVEStageCSVRepository.Instance.Find(GamePlayer.Instance.selectedStage);

        if(GamePlayer.Instance.selectedStage != 0 && stageInfo != null )
        {
            PVEAreaTable areaInfo = GameData.PVEAreaRepository.Instance.Find(stageInfo.idArea);

            if (areaInfo == null)
            {
                GamePlayer.Instance.EventComponent.TryGetEventDungeon(stageInfo.idArea, false, out areaInfo);
            }


            // Keeps only the text after the last '.', so "Chapter.Forest" becomes "Forest". A name
            // without dots is kept whole.
            sAreaName = areaInfo != null ? areaInfo.AreaName.Split('.')[areaInfo.AreaName.Split('.').Length - 1] : string.Empty;
        }

        StartCoroutine(ShowBossWarningUIPanel(heroInfo.HeroId, sAreaName));
    }

    /// <summary>
    /// Looks up the boss's default skin. If found, it adds a BossWarningUIPanel instance under the
    /// UI root and fills in the textures, boss name and place, then waits three seconds. With no
    /// skin it ends at once.
    /// </summary>
    IEnumerator ShowBossWarningUIPanel(int heroId, string areaName)
    {
        SkinClientCSV heroSkin = SkinClientRepository.Instance.Find(VALMEBEX.GameLogic.Data.HeroSetting.GetDefaultSkinId(heroId));

        if(heroSkin != null)
        {
            GameObject bossWarninUIPanel = NGUITools.AddChild(Parent.trUIRoot.gameObject, BossWarningUIPanel);
            bossWarninUIPanel.SetActive(true);

            UITexture textureCharacterTop = bossWarninUIPanel.transform.FindChild("Top/Character").GetComponent<UITexture>();
            UITexture textureCharacterBottom = bossWarninUIPanel.transform.FindChild("bottom/Character02").GetComponent<UITexture>();

            // Both boss textures are loaded from the skin's textureDir under Textures/HeroUI.
            string spriteBossThumb1 = "Textures/HeroUI/" + heroSkin.textureDir + "/ING_Boss_thumb_1";
            string spriteBossThumb2 = "Textures/HeroUI/" + heroSkin.textureDir + "/ING_Boss_thumb_2";

            textureCharacterTop.mainTexture = ResourceWrapper.Load(spriteBossThumb1, typeof(Texture)) as Texture;
            textureCharacterBottom.mainTexture = ResourceWrapper.Load(spriteBossThumb2, typeof(Texture)) as Texture;

            UILabel labelBossPlaceTxt = bossWarninUIPanel.transform.FindChild("CharacterTxt/PlaceTxt").GetComponent<UILabel>();
            UILabel labelBossNameTxt = bossWarninUIPanel.transform.FindChild("CharacterTxt/CharacterName").GetComponent<UILabel>();
            HeroClientCSV HeroLocalNameTable = HeroClientCSVRepository.Instance.Find(heroId);

            // Falls back to an empty name when the hero has no client table row.
            labelBossNameTxt.text = HeroLocalNameTable != null ? HeroLocalNameTable.localname : string.Empty;
            labelBossPlaceTxt.text = areaName;

            yield return new WaitForSeconds(3);
        }
        else
        {
            yield break;
        }
    }
}
