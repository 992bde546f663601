/*
 * Displays one stat row: a name, a value and an optional bonus shown in parentheses.
 */
using UnityEngine;

public class HeroStatUnit : MonoBehaviour
{
    [SerializeField]
    private UILabel statName;
    [SerializeField]
    private UILabel statValue;
    [SerializeField]
    private UILabel addedStatValue;
    private void Awake()
    {
        this.statName.text = string.Empty;
        this.statValue.text = string.Empty;
        this.addedStatValue.text = string.Empty;
    }

    public void Init(string name, string value, string addedValue)
    {
        this.statName.text = name;
        this.statValue.text = value;
        // An added value of 12 shows as (12); an empty one leaves the bonus label unchanged.
        if (addedValue.Length > 0)
            this.addedStatValue.text = string.Format("({0})", (object)addedValue);
    }

    public void SetValueColor(Color color)
    {
        this.statValue.color = color;
    }
}
