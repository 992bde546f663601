/*
 * Fills scene labels with localized text once at Start. Each SceneStaticText entry pairs a label
 * with a text id, and its TitleText flag chooses which of two repositories' GetText supplies the
 * string.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class SceneStaticText
{
    [SerializeField] private UILabel staticLabel;
    [SerializeField] private int textId;
    [SerializeField] private bool titleText = false;

    public UILabel StaticLabel
    {
        get { return staticLabel; }
        set { staticLabel = value; }
    }

    public int TextId
    {
        get { return textId; }
        set { textId = value; }
    }

    public bool TitleText
    {
        get { return titleText; }
        set { titleText = value; }
    }
}

public class SceneStaticTextManager : MonoBehaviour
{
    public List<SceneStaticText> StaticTexts = new List<SceneStaticText>();

    /// <summary>
    /// Runs only once, so later changes to the text data are not reflected.
    /// </summary>
    void Start()
    {
        foreach (SceneStaticText item in StaticTexts)
        {
            item.StaticLabel.text = item.TitleText ? A._J_TitleUITextCsvRepositories.instance.GetText(item.TextId) : global::GameData.UITextRepository.Instance.GetText(item.TextId);
        }
    }
}
