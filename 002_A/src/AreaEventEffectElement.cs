/*
 * One effect row that sets its label text when a label is assigned and toggles its own visibility.
 */
using UnityEngine;

public class AreaEventEffectElement : MonoBehaviour
{
    [SerializeField] UILabel valueLabel;

    public void SetValueText(string text)
    {
        if (valueLabel)
        {
            valueLabel.text = text;
        }
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }
}
