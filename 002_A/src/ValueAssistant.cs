/// <summary>
/// Weights a team's stat for the team graphs against the averages of the player's league grade
/// (LeagueGradeCSV average_* columns): the result is the bar fill, 1 at the grade's maximum average.
/// </summary>
public static class ValueAssistant
{
    public static float GetWHP(int grade, float value)
    {
        LeagueGradeCSV csv = A.LeagueGradeRepository.Instance.Find(grade);
        return csv == null ? 0f : Weight(value, csv.average_hp, csv.average_hp_max);
    }

    public static float GetWP_ATK(int grade, float value)
    {
        LeagueGradeCSV csv = A.LeagueGradeRepository.Instance.Find(grade);
        return csv == null ? 0f : Weight(value, csv.average_attack, csv.average_attack_max);
    }

    public static float GetWP_DEF(int grade, float value)
    {
        LeagueGradeCSV csv = A.LeagueGradeRepository.Instance.Find(grade);
        return csv == null ? 0f : Weight(value, csv.average_defense, csv.average_defense_max);
    }

    public static float GetWS_ATK(int grade, float value)
    {
        LeagueGradeCSV csv = A.LeagueGradeRepository.Instance.Find(grade);
        return csv == null ? 0f : Weight(value, csv.average_skill, csv.average_skill_max);
    }

    // A grade whose maximum is left at 0 takes twice its normal average as the maximum.
    static float Weight(float value, float average, float max)
    {
        float top = max > 0f ? max : average * 2f;
        return top > 0f ? value / top : 0f;
    }
}
