/*
 * Fills and opens a popup of season MVPs for one league grade: the heroes named MVP most often,
 * with their counts, and the most recent MVPs by year and week. Each slot is a SeasonMVPPortrait,
 * where hero index 0 means an empty slot with no image or text. Slots beyond the available data
 * are cleared. The popup is shown only when the season data has the grade in both maps.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class SeasonMVPPortrait : MonoBehaviour
{
	[SerializeField] private UITexture HeroThumb;
	[SerializeField] private UILabel Value;

	public void InitNull()
	{
		SetHeroTexture(0);
		Value.text = string.Empty;
	}

	public void InitMostMVP(int heroIndex, int count)
	{
		if (heroIndex != 0)
		{
			SetHeroTexture(heroIndex);
			Value.text = string.Format("{0} {1}", count, GameData.UITextRepository.Instance.GetText(30065));
		}
		else
		{
			InitNull();
		}
	}

	public void InitRecentMVP(int heroIndex, int year, int week)
	{
		if (heroIndex != 0)
		{
			SetHeroTexture(heroIndex);
			Value.text = GameData.UITextRepository.Instance.GetText(30021, year.ToString(), week.ToString());
		}
		else
		{
			InitNull();
		}
	}

	private void SetHeroTexture(int heroIndex)
	{
		// Index 0 disables the texture and hides the image; an unowned hero or a missing skin also
		// clears the texture.
		HeroThumb.enabled = (heroIndex != 0);

		PlayerHero ph;
		if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(heroIndex, out ph))
		{
			SkinClientCSV Skin = SkinClientRepository.Instance.FindDefaultByHeroId(ph.HeroId);
			if (Skin != null)
			{
				string path = "Textures/HeroUI/" + Skin.textureDir + "/thumb";
				HeroThumb.mainTexture = ResourceWrapper.Load(path) as Texture;
			}
			else
			{
				HeroThumb.mainTexture = null;
			}
		}
		else
		{
			HeroThumb.mainTexture = null;
		}
	}
}

public class SeasonStatisticsMvpPopupUI : PanelBase
{
	[SerializeField] private UILabel LeagueName;
	[SerializeField] private SeasonMVPPortrait[] MostMVPs;
	[SerializeField] private SeasonMVPPortrait[] RecentMVPs;

	public void Init(int leagueGrade)
	{
		NGUIService.SetLeagueGradeText(LeagueName, leagueGrade);

		// 1. 확인한 리그에 대한 '최다 MVP'
		Dictionary<string, int> statMostMVPDict = new Dictionary<string, int>();
		if (GamePlayer.Instance.HistoryComponent.statSeasonData.ChampBest.TryGetValue(leagueGrade, out statMostMVPDict))
		{
			int it = 0;
			foreach (KeyValuePair<string, int> pair in statMostMVPDict)
			{
				if (it >= MostMVPs.Length)
				{
					break;
				}

				// Keys are hero indices stored as strings, and values count that hero's MVP
				// titles. Slots fill in the dictionary's enumeration order.
				int key = Convert.ToInt32(pair.Key);
				int value = pair.Value;
				MostMVPs[it].InitMostMVP(key, value);
				++it;
			}

			if (it < MostMVPs.Length)
			{
				for (int i = it; i < MostMVPs.Length; ++i)
				{
					MostMVPs[i].InitNull();
				}
			}
		}
		else
		{
			// A grade missing from ChampBest returns before Show, leaving the popup closed.
			return;
		}

		// 2. 최근 10주를 초과하지 않으면서 가장 긴 기간 범위에 대해서.
		Dictionary<int, Dictionary<int, int>> statRecentMap = new Dictionary<int, Dictionary<int, int>>();
		if (GamePlayer.Instance.HistoryComponent.statSeasonData.ChampLast.TryGetValue(leagueGrade, out statRecentMap))
		{
			int it = 0;
			foreach (KeyValuePair<int, Dictionary<int, int>> pair1 in statRecentMap)
			{
				// ChampLast maps year to a map of week to hero index, so the inner value, not its
				// key, is the hero passed to InitRecentMVP.
				var statRecentDict = pair1.Value;
				int yearKey = pair1.Key;

				foreach (KeyValuePair<int, int> pair2 in statRecentDict)
                {
					// This break leaves only the inner loop. The outer loop keeps running, but
					// each later inner loop stops at once once every slot is used.
					if (it >= RecentMVPs.Length)
					{
						break;
					}

					// key, value
					int weekKey = pair2.Key;
					int value = pair2.Value;

					RecentMVPs[it].InitRecentMVP(value, yearKey, weekKey);
					++it;
				}
			}

			if (it < RecentMVPs.Length)
			{
				for (int i = it; i < RecentMVPs.Length; ++i)
				{
					RecentMVPs[i].InitNull();
				}
			}
		}
		else
		{
			return;
		}

		Show();
	}
}
