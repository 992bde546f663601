using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Data;

public partial class SkinClientRepository : LocaleCSVRepository<int, SkinClientCSV>
{
    private SkinClientRepository() :
        base()
    {
    }

    /// <summary>
    /// Builds the query that loads locale text for this skin from localeTable; any other row type
    /// gives an empty string.
    /// </summary>
    public override string LocaleQuery(VALMEBEX.GameLogic.Data.LocaleCSVData sourceCSV)
    {
        SkinClientCSV data = sourceCSV as SkinClientCSV;
        if( data != null )
        {
            return string.Format("select * from {0} where SkinId = {1}", this.localeTable, data.SkinId);
        }

        return string.Empty;
    }

    public override string DefaultLocaleText(VALMEBEX.GameLogic.Data.LocaleCSVData sourceCSV, string column)
    {
        SkinClientCSV data = sourceCSV as SkinClientCSV;
        if( data != null )
        {
            // Placeholder text when no translation exists, for example
            // "<SkinClientCSV:skinname.7>" for column skinname of skin 7.
            return string.Format("<{0}:{1}.{2}>", typeof(SkinClientCSV).Name, column, data.SkinId);
        }

        return string.Empty;
    }

    public IEnumerable<string> Categories
    {
        get 
        {
            // Loads the table first so the categories reflect all rows.
            OnTheFly();
            // Distinct category values, sorted in ascending order.
            return (from SkinClientCSV csv in this.dataTable.Values
                    select csv.animationTag).Distinct().OrderBy(category => category);
        }
    }

    /// <summary>
    /// The effect prefab names the skins use, each once.
    /// </summary>
    public IEnumerable<string> EffectPrefabNames
    {
        get
        {
            OnTheFly();
            return this.dataTable.Values.Select(csv => csv.effectPrefabName).Where(name => !string.IsNullOrEmpty(name)).Distinct();
        }
    }

    /// <summary>
    /// The first skin (by id) whose effect prefab has this name, or null.
    /// </summary>
    public SkinClientCSV FindByEffectPrefabName(string effectPrefabName)
    {
        OnTheFly();
        return this.dataTable.Values.OrderBy(csv => csv.SkinId).FirstOrDefault(csv => csv.effectPrefabName == effectPrefabName);
    }

    /// <summary>
    /// The first skin (by id) whose model prefab has this name, or null.
    /// </summary>
    public SkinClientCSV FindByModelName(string modelPrefabName)
    {
        OnTheFly();
        return this.dataTable.Values.OrderBy(csv => csv.SkinId).FirstOrDefault(csv => csv.modelPrefabName == modelPrefabName);
    }

    public static SkinClientRepository Instance
    {
        get
        {
            return SkinClientRepository.Nested.instance;
        }
    }

    public ICollection<SkinClientCSV> AllData
    {
        get
        {
            // Returns the table's live value collection without calling OnTheFly, so it can be
            // empty before data is loaded.
            return this.dataTable.Values;
        }
    }

    /// <summary>
    /// A hero's default skin: the hero's skin with the lowest id, null when the hero has none.
    /// </summary>
    public SkinClientCSV FindDefaultByHeroId(int heroId)
    {
        OnTheFly();
        return this.dataTable.Values.Where(skin => skin.HeroId == heroId).OrderBy(skin => skin.SkinId).FirstOrDefault();
    }

    private class Nested
    {
        internal static readonly SkinClientRepository instance;

        static Nested()
        {
            SkinClientRepository.Nested.instance = new SkinClientRepository();
        }
    }
}
