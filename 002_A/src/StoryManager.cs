/*
 * Runs dialogue scenes tied to stage positions. CheckStory decides whether a scene applies, using
 * the key stageId * 10 + position, the saved story_flag and the stage's clear state. StartStory
 * then shows either a title or the first page. Each AdvanceStep shows the next page until the list
 * runs out, when ProcessEndStory closes the dialogue, saves progress into story_flag and sends a
 * completion message. curStoryList and pageIndex form the state shared between these calls, and
 * StartStory resets pageIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class StoryManager 
{
    private int pageIndex;
    private List<StoryCSV> curStoryList;
    private int prevCharId = -1;

    public StoryManager ()
	{
	}

    //If Story happened, return true.
    public bool CheckStory(int stageId, int position)
    {
        if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
            return false;

        // For example, stage 12 at position 3 gives key 123.
        curStoryList = A._J_StoryCsvRepositories.instance.GetData(stageId * 10 + position);
        if (curStoryList == null)
            return false;

        //Check story flag
        string storyFlagStr = GamePlayer.Instance.GetClientStringData("story_flag");
        if (!string.IsNullOrEmpty(storyFlagStr))
        {
            // Any key at or below the stored flag counts as already seen. Int32.Parse throws if
            // the stored text is not a number.
            int storyFlag = Int32.Parse(storyFlagStr);
            if (stageId * 10 + position <= storyFlag)
                return false;
        }

        //Check mission completed or not.
        if (position == 1 || position == 2)
        {
            if (GamePlayer.Instance.PVEComponent.IsStageCleared(stageId))
                return false;
        }
        else if (position == 3)
        {
            if (!GamePlayer.Instance.PVEComponent.IsStageCleared(stageId))
                return false;
        }

        bool showTitle = false;
        // A title is shown only when the title row found for the first story id names that same id
        // as its start.
        StoryTitleCSV storyTitle_head = A._J_StoryTitleUITextRepositories.instance.GetData(curStoryList[0].StoryId);
        if (storyTitle_head != null && storyTitle_head.StartStoryId == curStoryList[0].StoryId)
            showTitle = true;

        StartStory(showTitle);

        return true;
    }

    public void StartStory(bool showTitle)
    {
        pageIndex = 0;
        prevCharId = -1;

        // When the title is shown, no page is processed in this call.
        if (showTitle)
        {
            StoryTitleCSV storyTitle = A._J_StoryTitleUITextRepositories.instance.GetData(curStoryList[0].StoryId);
            if (storyTitle != null)
            {
                CommonUIManager.Instance.ShowStoryTitle(storyTitle.Title, storyTitle.Name, false);
            }
            else
            {
                ProcessPage(curStoryList[pageIndex]);
            }
        }
        else
        {
            ProcessPage(curStoryList[pageIndex]);
        }
    }

    private void ProcessPage(StoryCSV story)
    {
        //Process npc disappear.
        if (story.DisappearCharacterId > 0)
        {
            // Removes the character named by the page before the page's lines are shown.
            CommonUIManager.Instance.ProcessNPCDisappear(story.DisappearCharacterId, (story.DisappearPosition == 1));
        }

        //Process page.
        StoryTitleCSV storyTitle = A._J_StoryTitleUITextRepositories.instance.GetData(story.StoryId);
        // Replaces the %name% placeholder with the player's name.
        string content = story.Content.Replace("%name%", GamePlayer.Instance.PlayerName);
        // Passes true for the clear argument on the first page or on any page with ClearNPC above
        // zero.
        CommonUIManager.Instance.ShowNPCTalk(content,
                                     story.CharacterId,
                                     (story.Position == 1),
                                     ((pageIndex == 0) || story.ClearNPC > 0), 0, false, true, 
                                     story.BackCharacterId, (storyTitle != null) ? storyTitle.Title : string.Empty, story.Type);

        // Assigned here; nothing in this class reads the value back.
        prevCharId = story.CharacterId;
    }

    public void AdvanceStep()
    {
        if (curStoryList == null)
            return;

        ++pageIndex;
        // Going past the last page ends the scene.
        if (pageIndex >= curStoryList.Count)
        {
            ProcessEndStory();
        }
        else
        {
            ProcessPage(curStoryList[pageIndex]);
        }

    }

    public void ProcessEndStory()
    {
        CommonUIManager.Instance.CloseNPCTalk();

        // pageIndex is already one past the last page when AdvanceStep ends the story, hence the
        // minus one. The last page's StoryId / 100 is stored; for example, 12305 stores 123, which
        // CheckStory compares with stageId * 10 + position.
        GamePlayer.Instance.SetClientStringData("story_flag", (curStoryList[(pageIndex > 0) ? (pageIndex - 1) : 0].StoryId / 100).ToString(), true);

        curStoryList.Clear();
        curStoryList = null;

		MessagingSystem.Instance.TriggerMessage(new PVEResultPopupCompletedMessage());
    }

    public int GetCurrentStoryId()
    {
        // Returns -1 when no scene is running or the index is past the end.
        if (curStoryList != null && pageIndex < curStoryList.Count)
            return curStoryList[pageIndex].StoryId;
        else
            return -1;
    }

    /// <summary>
    /// Holds the single instance, which the runtime creates no later than the first read of
    /// Instance.
    /// </summary>
    class Nested
    {
        internal static readonly StoryManager instance = new StoryManager();
    }

    public static StoryManager Instance
    {
        get { return Nested.instance; }
    }
}
