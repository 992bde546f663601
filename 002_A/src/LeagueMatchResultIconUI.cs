/*
 * Drives a single league match status icon made of a sprite, a gradient-coloured label, and
 * optional effect objects and animators. SetMatchResultIcon is the only public entry point. It
 * reads the match state from the given LeagueHour, refreshes the effect and animator arrays, and
 * then applies one of six sprite, text and colour sets. A finished match shows its outcome only
 * once the player's league component reports every set reward received for that day and hour;
 * until then it shows the grey fallback set. The sprite names, text ids and colours are fixed per
 * instance and are only read.
 */
using UnityEngine;

using VALMEBEX.GameLogic.Data;

public class LeagueMatchResultIconUI : MonoBehaviour
{
	/// <summary>
	/// Its text, gradient and outline (effectColor) are all rewritten on each call, except that the
	/// outcome branches keep the border colour set at the end of that case.
	/// </summary>
	[SerializeField] UILabel ResultText;
	[SerializeField] UISprite ResultSprite;
	/// <summary>
	/// Indexed by win count. On a finished match, only the entry whose index equals the number of
	/// sets won is active, so 2 wins shows element 2. Null entries are skipped.
	/// </summary>
	[SerializeField] GameObject[] MatchResultEffect;
	[SerializeField] Animator[] MatchResultAnimator;
	
    /// <summary>
    /// Text ids looked up in UITextRepository. Each state pairs one id with one sprite name from
    /// the NewGameUI atlas and one gradient pair below.
    /// </summary>
    int MatchStatusTextId_Ready = 10504;// 준비
    int MatchStatusTextId_Playing = 10505;// 경기 중
    int MatchStatusTextId_Lose = 10507;// 패배
    int MatchStatusTextId_Win = 10508;// 승리
    int MatchStatusTextId_Victory = 10509;// 완승
    int MatchStatusTextId_Etc = 10510;// 진행 불가
    string MatchStatusSprName_Ready = "CBT_Icon/LGInfo_Stat_Ready";
    string MatchStatusSprName_Playing = "CBT_Icon/LGInfo_Stat_Playing";
    string MatchStatusSprName_Lose = "CBT_Icon/LGInfo_Stat_Lose";
    string MatchStatusSprName_Win = "CBT_Icon/LGInfo_Stat_Win";
    string MatchStatusSprName_Victory = "CBT_Icon/LGInfo_Stat_Victory";
    string MatchStatusSprName_Etc = "CBT_Icon/LGInfo_Stat_Unconfirmed";

    /// <summary>
    /// Applied as the label's effectColor. Only the not-ready state uses the grey border; all
    /// others use black. Ready top and bottom are equal, which gives a flat colour. Win and Victory
    /// share identical gradients, so only the text and sprite tell them apart.
    /// </summary>
    Color32 MatchStatucText_Border_NotReady = new Color32(56, 57, 58, 255);
    Color32 MatchStatucText_Border_Normal = new Color32(0, 0, 0, 255);
    Color32 MatchStatucTextGrad_ReadyTop = new Color32(8, 8, 8, 255);// 준비
    Color32 MatchStatucTextGrad_ReadyBottom = new Color32(8, 8, 8, 255);// 준비
    Color32 MatchStatucTextGrad_PlayingTop = new Color32(0, 234, 243, 255);// 경기중
    Color32 MatchStatucTextGrad_PlayingBottom = new Color32(104, 255, 196, 255);// 경기중
    Color32 MatchStatucTextGrad_LoseTop = new Color32(134, 7, 7, 255);// 패배
    Color32 MatchStatucTextGrad_LoseBottom = new Color32(255, 147, 104, 255);// 패배
    Color32 MatchStatucTextGrad_WinTop = new Color32(236, 172, 36, 255);// 승리
    Color32 MatchStatucTextGrad_WinBottom = new Color32(255, 246, 104, 255);// 승리
    Color32 MatchStatucTextGrad_VictoryTop = new Color32(236, 172, 36, 255);// 완승
    Color32 MatchStatucTextGrad_VictoryBottom = new Color32(255, 246, 104, 255);// 완승
    Color32 MatchStatucTextGrad_EtcTop = new Color32(129, 128, 128, 255);// 진행 불가
    Color32 MatchStatucTextGrad_EtcBottom = new Color32(205, 205, 205, 255);// 진행 불가
				
	void Start ()
	{}
	
	void Update ()
	{}
	
	public void SetMatchResultIcon(LeagueHour matchInfo)
	{
		LeagueHour.MatchState matchState = matchInfo.GetMatchState();
		// Re-enabled on every call because the not-ready case turns it off; without this, an icon
		// reused after a not-ready match would stay hidden.
		ResultSprite.enabled = true;
		// Effects and animators are updated before the switch and do not depend on reward state,
		// so they react to MatchFinish even while the label still shows the unconfirmed set.
		SetMatchResultEffect(matchInfo);
		SetMatchResultAnimator(matchInfo);
		
		// A state matching none of the cases leaves the text, sprite and colours as the previous
		// call set them.
		switch (matchState)
		{
		case LeagueHour.MatchState.MatchNotReady:
			// A not-ready match hides the sprite, showing only the dark label with the grey
			// border, though the ready sprite is still assigned.
			ResultSprite.enabled = false;
			NGUIService.SetUISprite("NewGameUI" , MatchStatusSprName_Ready , ResultSprite);
			ResultText.text = GameData.UITextRepository.Instance.GetText( MatchStatusTextId_Ready );
            ResultText.gradientTop = MatchStatucTextGrad_ReadyTop;
            ResultText.gradientBottom = MatchStatucTextGrad_ReadyBottom;
            ResultText.effectColor = MatchStatucText_Border_NotReady;
            break;
		case LeagueHour.MatchState.MatchPlaying:
			NGUIService.SetUISprite("NewGameUI" , MatchStatusSprName_Playing , ResultSprite);
			ResultText.text = GameData.UITextRepository.Instance.GetText( MatchStatusTextId_Playing );
            ResultText.gradientTop = MatchStatucTextGrad_PlayingTop;
            ResultText.gradientBottom = MatchStatucTextGrad_PlayingBottom;
            ResultText.effectColor = MatchStatucText_Border_Normal;
            break;
		case LeagueHour.MatchState.MatchFinish:
			// The outcome is shown only after all set rewards for this day and hour are received;
			// otherwise the unconfirmed branch below is used.
			if(GamePlayer.Instance.LeagueComponent.IsAllSetRewardReceived( matchInfo.match_day , matchInfo.match_hour ) == true){
				int winSetCount = matchInfo.GetWinCount();
				// Uses integer division. With 5 sets, half is 2: 5 wins is a full victory, 3 or 4
				// wins a win, and 0 to 2 a loss. With 4 sets, 2 wins equals half and counts as a
				// loss.
				int halfSetCount = matchInfo.GetTotalSetCount() / 2;
				if(winSetCount == matchInfo.GetTotalSetCount()){// 완승
					NGUIService.SetUISprite("NewGameUI" , MatchStatusSprName_Victory , ResultSprite);
					ResultText.text = GameData.UITextRepository.Instance.GetText( MatchStatusTextId_Victory );
	                ResultText.gradientTop = MatchStatucTextGrad_VictoryTop;
	                ResultText.gradientBottom = MatchStatucTextGrad_VictoryBottom;
				}else if(winSetCount > halfSetCount){// 승리
					NGUIService.SetUISprite("NewGameUI" , MatchStatusSprName_Win , ResultSprite);
					ResultText.text = GameData.UITextRepository.Instance.GetText( MatchStatusTextId_Win );
	                ResultText.gradientTop = MatchStatucTextGrad_WinTop;
	                ResultText.gradientBottom = MatchStatucTextGrad_WinBottom;
				}else{
					NGUIService.SetUISprite("NewGameUI" , MatchStatusSprName_Lose , ResultSprite);
					ResultText.text = GameData.UITextRepository.Instance.GetText( MatchStatusTextId_Lose );
	                ResultText.gradientTop = MatchStatucTextGrad_LoseTop;
	                ResultText.gradientBottom = MatchStatucTextGrad_LoseBottom;
				}
	            ResultText.effectColor = MatchStatucText_Border_Normal;
			}else{
				NGUIService.SetUISprite("NewGameUI" , MatchStatusSprName_Etc , ResultSprite);
				ResultText.text = GameData.UITextRepository.Instance.GetText( MatchStatusTextId_Etc );
                ResultText.gradientTop = MatchStatucTextGrad_EtcTop;
                ResultText.gradientBottom = MatchStatucTextGrad_EtcBottom;
                ResultText.effectColor = MatchStatucText_Border_Normal;
			}
            break;
		}
	}
	
	void SetMatchResultEffect(LeagueHour matchInfo)
	{
		// With no array assigned in the inspector, this icon has no effects to toggle.
		if(MatchResultEffect == null){
			return;
		}
		if(matchInfo == null || matchInfo.GetMatchState() != LeagueHour.MatchState.MatchFinish){
			for(int i = 0; i < MatchResultEffect.Length; i ++){
				if(MatchResultEffect[i] == null){
					continue;
				}
				MatchResultEffect[i].SetActive(false);
			}
		}else{
			int winCount = matchInfo.GetWinCount();
			for(int i = 0; i < MatchResultEffect.Length; i ++){
				if(MatchResultEffect[i] == null){
					continue;
				}
				// At most one effect is on; a win count at or beyond the array length turns all of
				// them off.
				MatchResultEffect[i].SetActive(i == winCount);
			}
		}
	}
	void SetMatchResultAnimator(LeagueHour matchInfo)
	{
		if(MatchResultAnimator == null){
			return;
		}
		// All animators run together on a finished match, whatever the win count; any other state
		// stops them.
		if(matchInfo == null || matchInfo.GetMatchState() != LeagueHour.MatchState.MatchFinish){
			for(int i = 0; i < MatchResultAnimator.Length; i ++){
				if(MatchResultAnimator[i] == null){
					continue;
				}
				MatchResultAnimator[i].enabled = false;
			}
		}else{
			int winCount = matchInfo.GetWinCount();
			for(int i = 0; i < MatchResultAnimator.Length; i ++){
				if(MatchResultAnimator[i] == null){
					continue;
				}
				MatchResultAnimator[i].enabled = true;
			}
		}
	}
	
}
