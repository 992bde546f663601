/*
 * Shows which heroes each side of a tournament match banned, putting portraits into my slots or
 * the opponent's slots and hiding unused slots. It fills itself once, and any later Init call
 * deactivates it.
 */
using UnityEngine;

public class BannedHeroPopup : PanelBase
{
	[SerializeField] private UITexture[] MyBannedHeroes;
	[SerializeField] private UITexture[] OpponentBannedHeroes;
	[SerializeField] private TextWithIconAligned Info;

	/// <summary>
	/// Set only after a found match's bans were drawn, so a match number that is not found leaves
	/// the next Init free to try again.
	/// </summary>
	bool hasShowed;
	public void Init(int matchNo)
	{
		try
		{
			if (hasShowed)
			{
				gameObject.SetActive(false);
				return;
			}

			this.Show();

			TournamentScheduleMatchExtended info = null;
			if (GamePlayer.Instance.TournamentComponent.MatchInfo.TryGetValue(matchNo, out info))
			{

				foreach (var pair in info.Player)
				{
					var player = GamePlayer.Instance.TournamentComponent.FindPlayerInfo(pair.Value);
					int idx = 0;
					var bannedHeroes = player.Idx == GamePlayer.Instance.TournamentComponent.MyTournamentPlayerIdx ? MyBannedHeroes : OpponentBannedHeroes;

					foreach (var hero in player.BanSelectedHero)
					{
						NGUIService.SetHeroPortraitByHeroId(bannedHeroes[idx], hero, false);
						bannedHeroes[idx].gameObject.SetActive(true);
						idx++;
					}
					// Hides every slot past the last banned hero, e.g. 3 slots and 2 bans hide
					// only slot 2.
					for (int j = player.Idx == GamePlayer.Instance.TournamentComponent.MyTournamentPlayerIdx ? MyBannedHeroes.Length : OpponentBannedHeroes.Length, k = idx; k < j; k++)
					{
						bannedHeroes[k].gameObject.SetActive(false);
					}
				}
				hasShowed = true;
			}
			else
			{
				for (int i = 0; i < MyBannedHeroes.Length; i++)
				{
					MyBannedHeroes[i].gameObject.SetActive(false);
				}
				for (int j = 0; j < OpponentBannedHeroes.Length; j++)
				{
					OpponentBannedHeroes[j].gameObject.SetActive(false);
				}
			}

			Info.Init(0, 0, GameData.UITextRepository.Instance.GetText(10834), false);
		}
		catch
		{
			// Any exception thrown while filling closes the popup and shows confirm popup 10004
			// instead.
			Hide();
			SceneManager.Instance.ShowConfirmPopup(10004);
		}
	}
}
