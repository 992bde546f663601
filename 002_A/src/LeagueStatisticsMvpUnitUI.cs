/*
 * Fills one league's MVP slot: the league grade's name and trophy, then the portrait and name of
 * the first hero in the given champion dictionary. A grade of 0 or a null dictionary shows the
 * no-MVP marker instead of a portrait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LeagueStatisticsMvpUnitUI : MonoBehaviour
{
    [SerializeField] private UITexture HeroPortrait;
    [SerializeField] private UISprite LeagueTrophy;
    [SerializeField] private UILabel LeagueName;
    [SerializeField] private GameObject MvpNotExist;
    [SerializeField] private UILabel HeroName;

    public void Init(int leagueGrade, Dictionary<string, int> champBest)
    {
        NGUIService.SetLeagueGradeText(this.LeagueName, leagueGrade);
        NGUIService.SetLeagueGradeIcon(this.LeagueTrophy, leagueGrade);

        if (leagueGrade == 0 || champBest == null)
        {
            this.HeroPortrait.gameObject.SetActive(false);
            this.MvpNotExist.SetActive(true);
            this.HeroName.text = String.Empty;
        }
        else
        {
            this.HeroPortrait.gameObject.SetActive(true);
            this.MvpNotExist.SetActive(false);

            // first가 MVP 후보 중 선두입니다.
            KeyValuePair<string, int> first = champBest.First();

            PlayerHero defaultHero;
            // Dictionary keys are hero indices held as strings, so the first entry's key is
            // converted to an int before lookup.
            int heroIndex = Convert.ToInt32(first.Key);
            if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(heroIndex, out defaultHero))
            {
                HeroClientCSV heroClientData;
                HeroClientCSVRepository.Instance.TryGetValue(defaultHero.HeroId, out heroClientData);
                SkinClientCSV Skin = SkinClientRepository.Instance.FindDefaultByHeroId(defaultHero.HeroId);
                // If client data or a default skin is missing, the portrait and name keep whatever
                // they showed before.
                if (heroClientData != null && Skin != null)
                {
                    string path = "Textures/HeroUI/" + Skin.textureDir + "/large_thumb";
                    this.HeroPortrait.mainTexture = ResourceWrapper.Load(path) as Texture;
                    this.HeroName.text = heroClientData.localname;
                }
            }
            else
            {
                // A hero index the player does not own clears the portrait and writes that index
                // into the name label.
                this.HeroPortrait.mainTexture = null;
                this.HeroName.text = "heroIdx " + first.Key + " does not exist";
            }
        }
    }
}
