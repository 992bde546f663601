/*
 * A title card shown before a story or tutorial segment. Init sets the two texts, records which
 * flow follows and blocks UI input for DELAYTIME seconds. A click or the back button then either
 * advances the tutorial or starts the story, and hides the card.
 */
using UnityEngine;

public class SceneCommonStoryTitle : PanelBase
{
    private const float DELAYTIME = 1f;

    [SerializeField]
    private UILabel TitleText;

    [SerializeField]
    private UILabel DescText;

    private bool IsTutorial = false;

    public void Init(string strTitle, string strDesc, bool isTutorial)
    {
        if (TitleText != null)
            TitleText.text = strTitle;

        if (DescText != null)
            DescText.text = strDesc;

        IsTutorial = isTutorial;
        // Blocking input for a second keeps an early tap from skipping the card as soon as it
        // appears.
        SceneManager.Instance.BlockUIInteraction(DELAYTIME);
    }

	protected override void OnBackButtonPressed()
	{
        OnClicked();
	}

    public void OnClicked()
    {
        TypewriterEffect twe = DescText.GetComponent<TypewriterEffect>();
        // While the typewriter is still writing the description, clicks are ignored, so the full
        // text appears before the card can close.
        if (twe != null && twe.isActive == true)
            return;

        if (IsTutorial)
        {
            TutorialManager.Instance.AdvanceStep(false);
        }
        else
        {
            StoryManager.Instance.StartStory(false);
        }

        gameObject.SetActive(false);
    }
}
