/*
 * Adds colored HUD text for buffs, debuffs, status effects, evasion and immunity or resistance,
 * through the base class's Add and AddString.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Data;
using GameData;

public class StatusHUD : HUDTextOverride
{
    /// <summary>
    /// These colors default to black and take their real values from the inspector; plain status
    /// text and immunity text use fixed cyan and red instead.
    /// </summary>
    [SerializeField]
    private Color BuffColor = Color.black;
    [SerializeField]
    private Color DebuffColor = Color.black;
    [SerializeField]
    private Color StunnedColor = Color.black;
    [SerializeField]
    private Color FearedColor = Color.black;
    [SerializeField]
    private Color CharmedColor = Color.black;
    [SerializeField]
    private Color TauntedColor = Color.black;
    [SerializeField]
    private Color SilencedColor = Color.black;
    [SerializeField]
    private Color EvadeColor = Color.black;


    public void AddBuff(string buffText, int depth)
    {
        // Null or empty text adds nothing, here and in every other method that takes text;
        // AddEvaded always adds.
        if (!string.IsNullOrEmpty(buffText))
        {
            Add(buffText , BuffColor, depth);
        }
    }

    public void AddDebuff(string debuffText, int depth)
    {
        if (!string.IsNullOrEmpty(debuffText))
        {
            Add(debuffText, DebuffColor, depth);
        }
    }

    public void AddStatus(string statusText, int depth)
    {
        if (!string.IsNullOrEmpty(statusText))
        {
            Add(statusText, Color.cyan, depth);
        }     
    }


	public void AddEvaded(int depth)
    {
        // The text comes from UITextRepository entry 10019 rather than from a caller argument.
        Add(GameData.UITextRepository.Instance.GetText(10019), EvadeColor, depth);
    }

    public void AddStatusImmuneOrResist(string statusText, int depth)
    {
        if (!string.IsNullOrEmpty(statusText))
        { 
            // Goes through AddString with a fixed red and the component's own fontSize instead of
            // Add.
            AddString(statusText, Color.red, 0.1f, fontSize, depth);
        }
    }
}
