/*
 * A serializable icon-and-label pair. Init sets the label text and lays both widgets out around
 * centerPos with gap through NGUIService, icon first unless reversed swaps the order.
 */
using UnityEngine;

[System.Serializable]
public class TextWithIconAligned
{
    public UISprite Icon;
    public UILabel Text;

    public bool IsNotNull()
    {
        return (Icon != null && Text != null);
    }

    public void Init(float centerPos, float gap, string text, bool reversed = false)
    {
        Text.text = text;

        if (reversed)
        {
            NGUIService.AlignObjectsPositionWidth(centerPos, gap, new UIWidget[] { Text, Icon });
        }
        else
        {
            NGUIService.AlignObjectsPositionWidth(centerPos, gap, new UIWidget[] { Icon, Text });
        }
    }
}
