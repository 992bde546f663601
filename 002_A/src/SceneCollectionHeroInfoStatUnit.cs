/*
 * Displays one stat row: a name, its level-1 value and its per-level step. The numeric overload
 * formats both numbers with the same format string, and the string overload shows preformatted
 * text unchanged.
 */
using UnityEngine;

public class SceneCollectionHeroInfoStatUnit : MonoBehaviour
{
    [SerializeField]
    UILabel StatName;
    [SerializeField]
    UILabel Level1Stat;
    [SerializeField]
    UILabel LevelUpStep;

    public void Init(string name, float stat1, float step, string formatString)
    {
        StatName.text = name;
        Level1Stat.text = stat1.ToString(formatString);
        LevelUpStep.text = step.ToString(formatString);
    }

    public void Init(string name, string stat1, string step)
    {
        StatName.text = name;
        Level1Stat.text = stat1;
        LevelUpStep.text = step;
    }
}
