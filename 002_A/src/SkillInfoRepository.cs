using VALMEBEX.GameLogic.Data;
using System.Collections.Generic;


/// <summary>
/// 스킬 정보를 담고있는 리포지토리
/// Description 등을 로컬라이징 테이블에서 참조한다.
/// 로컬라이즈 기본 테이블에서는 Skill.Description.주문ID로 참조해야 한다.
/// </summary>
public class SkillInfoRepository : LocaleCSVRepository<int, SkillInfoCSV>
{
    #region 멤버변수
    #endregion

    #region 초기화


    private SkillInfoRepository()
    {
    }

    public static SkillInfoRepository Instance
    {
        get { return Nested.instance; }
    }

    private class Nested
    {
        static Nested()
        {
            instance = new SkillInfoRepository();
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        internal static readonly SkillInfoRepository instance;
    }

    #endregion

    /// <summary>
    /// 기본 쿼리문을 반환한다.
    /// </summary>
    /// <param name="sourceCSV"></param>
    /// <returns></returns>
    public override string LocaleQuery(LocaleCSVData sourceCSV)
    {
        SkillInfoCSV csv = sourceCSV as SkillInfoCSV;
        if (csv != null)
        {
            // The locale table is looked up by the numeric SkillId.
            return string.Format("select * from {0} where SkillId = {1}", localeTable, csv.SkillId);
        }

        return string.Empty;
    }

    /// <summary>
    /// 기본 로컬라이즈 텍스트를 반환한다.
    /// </summary>
    /// <param name="sourceCSV"></param>
    /// <param name="column"></param>
    /// <returns></returns>
    public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
    {
        SkillInfoCSV csv = sourceCSV as SkillInfoCSV;
        if (csv != null)
        {
            // Placeholder for missing text, for example "<SkillInfoCSV:Description.5>".
            return string.Format("<{0}:{1}.{2}>", typeof(SkillInfoCSV).Name, column, csv.SkillId);
        }

        return string.Empty;
    }

    /// <summary>
    /// Unlike ShopList, this does not call OnTheFly, so it can be empty before the data is loaded.
    /// It returns the live value collection.
    /// </summary>
    public ICollection<SkillInfoCSV> skillSet
    {
        get { return dataTable.Values; }
    }
}
