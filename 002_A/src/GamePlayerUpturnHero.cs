/*
 * Keeps one boosted hero per season, loaded from login data, and answers multiplier and
 * current-season lookups against it.
 */
using System.Collections.Generic;

public class UpturnHero
{
    public int Season { get; set; }
    public int HeroId { get; set; }
    public float Multiple { get; set; }
}

public class GamePlayerUpturnHero
{
    public Dictionary<int, UpturnHero> UpturnHeroDic = new Dictionary<int, UpturnHero>();

    public void SyncLoginData(NetworkHandlerLogin.RootObject root)
    {
        if (root == null || root.Data == null)
            return;
        SyncData(root.Data.UpturnHeroList);
    }

    /// <summary>
    /// Null input leaves the current table in place; otherwise the table is replaced, and two
    /// entries for the same season make Dictionary.Add throw.
    /// </summary>
    public void SyncData(List<UpturnHero> data)
    {
        if (data == null)
            return;
        UpturnHeroDic.Clear();
        foreach (var item in data)
        {
            UpturnHeroDic.Add(item.Season, item);
        }
    }

    /// <summary>
    /// Returns 1.0 unless the season has an entry for exactly this hero. Example: if season 4
    /// boosts hero 12 by 1.5, asking about hero 9 in season 4 gives 1.0.
    /// </summary>
    public float GetUpturnHeroMultiplier(int idSeason, int idHero)
    {
        UpturnHero r = null;
        this.UpturnHeroDic.TryGetValue(idSeason, out r);
        if (r != null && idHero == r.HeroId)
            return r.Multiple;
        return 1.0f;
    }

    public IEnumerable<UpturnHero> GetUpturnHeroList()
    {
        return this.UpturnHeroDic.Values;
    }

    public int GetThisSeasonUpturnHeroId()
    {
        int idSeason = GamePlayer.Instance.LeagueComponent.idSeason;
        UpturnHero v;
        if(this.UpturnHeroDic.TryGetValue(idSeason,out v))
            return v.HeroId;
        return 0;
    }

    public UpturnHero GetThisSeasonUpturnHero()
    {
        int idSeason = GamePlayer.Instance.LeagueComponent.idSeason;
        UpturnHero v;
        if (this.UpturnHeroDic.TryGetValue(idSeason, out v))
            return v;
        return null;
    }
}
