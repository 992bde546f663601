/*
 * Fills a league raid info panel with a boss thumbnail, a boss name and start-time text, then
 * shows it through the PanelBase Show. When the league has no raid info, it falls back to the
 * first raid of the "Training" raid group and a fixed start text. Otherwise it uses the league
 * raid's id and start time. Both paths turn the raid id into a default skin through
 * RaidEnemyCSVRepository and SkinClientRepository, and a null skin blanks the thumbnail and name.
 */
using UnityEngine;
using System;
using Assets.GameClient.Script.Network.Handlers;


public class SceneLeagueRaidInfoUI : PanelBase
{
	[SerializeField] private UITexture   BossThumb			= null;
	[SerializeField] private UILabel     BossName			= null;
	[SerializeField] private UILabel	 StartTimeLabel		= null;


	private void Start()
	{

	}

	private void Update()
	{

	}

	public override void Show()
	{
		var RaidInfo = GamePlayer.Instance.LeagueComponent.RaidInfo;
		if (RaidInfo == null)
		{
			// An exception here deactivates this GameObject instead of filling it. A null Training
			// group or an empty raid list would throw on the next lines.
			try
			{
				RaidGroupInfo raidGroup = GamePlayer.Instance.RaidComponent.GetRaidGroupByKey("Training");
				var raidEnemyCSV = RaidEnemyCSVRepository.Instance.Find(raidGroup.List[0].RaidId);
				SkinClientCSV skinCSV = raidEnemyCSV != null ? SkinClientRepository.Instance.FindDefaultByHeroId(raidEnemyCSV.EnemySetting.HeroId) : null;
				this.SetBossThumb(skinCSV);
				this.SetBossName(skinCSV);
				SetStartTimeForTraining();
			}
			catch (Exception)
			{
				this.gameObject.SetActive(false);
			}
		}
		//	훈련장 레이드가 열리지 않은 상태
		else
		{
			var raidEnemyCSV = RaidEnemyCSVRepository.Instance.Find(RaidInfo.RaidId);
			SkinClientCSV skinCSV = raidEnemyCSV != null ? SkinClientRepository.Instance.FindDefaultByHeroId(raidEnemyCSV.EnemySetting.HeroId) : null;
			this.SetBossThumb(skinCSV);
			this.SetBossName(skinCSV);
			SetStartTime(RaidInfo.StartDateTime);
		}
		
		
		
		base.Show();
	}
	
	private void SetBossThumb(SkinClientCSV skinCSV)
	{
		if (BossThumb == null)
			return;

		if (skinCSV != null)
		{
			string resName = "Textures/HeroUI/" + skinCSV.textureDir + "/thumb";
			// Builds the path from the skin's textureDir, so textureDir "X" loads
			// "Textures/HeroUI/X/thumb". The as cast leaves null when the loaded object is not a
			// Texture.
			BossThumb.mainTexture = ResourceWrapper.Load(resName, typeof(Texture)) as Texture;
		}
		else //	훈련장 레이드가 열리지 않은 상태는 아이콘 따로 없어서 ㅋ
		{
			BossThumb.mainTexture = null;
		}
	}

	private void SetBossName(SkinClientCSV skinCSV)
	{
		if (BossName == null)
			return;
		BossName.text = skinCSV != null ? skinCSV.localname : string.Empty;
	}
	
	void SetStartTimeForTraining()
	{
		if (StartTimeLabel == null)
			return;
		
		StartTimeLabel.text = GameData.UITextRepository.Instance.GetText(10587);
	}
	
	void SetStartTime(DateTime startTime)
	{
		if (StartTimeLabel == null)
			return;
		
		// Puts the day name and 24-hour time in the locale's culture, such as "Monday 20:30" under
		// an English culture, into text 15100.
		StartTimeLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(15100), string.Format("{0} {1}", startTime.ToString("dddd", DSLocaleManager.Instance.GetCultureInfo()), startTime.ToString("HH:mm", DSLocaleManager.Instance.GetCultureInfo())));
	}

	public void OnButtonGoRaid()
	{
		// Changes scene only when the player has at least one raid; with none, confirm popup 10603
		// is shown instead.
		if (GamePlayer.Instance.RaidComponent.GetRaidListCount() > 0)
		{
			SceneManager.Instance.ChangeScene("SceneRaid", false);
		}
		else
		{
			SceneManager.Instance.ShowConfirmPopup(10603, string.Empty, string.Empty, null, null);
		}
	}
}
