/*
 * A full-screen popup announcing a finished quest by its table title and playing a set sound,
 * unless the quest id appears in the client-side skip list. Closing it clears the mission
 * component's delayed quest id, and the main-scene button closes it and loads SceneMain.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestCompletePopup : PanelBase
{
	[SerializeField]
	private UILabel QuestCompleteLabel;

	[SerializeField]
	private string SoundName = string.Empty;

	private void Awake()
	{
		this.panelType = PanelType.FullScreen;
	}

	public void Show(int questId)
	{
		// The skip list is a '|'-separated string of quest ids, e.g. "3|7" skips quests 3 and 7.
		string valueString = GamePlayer.Instance.GetClientStringData("SkipQuestCompletePopup");
		if (!string.IsNullOrEmpty(valueString))
		{
			string[] array = valueString.Split(new char[]
			{
				'|'
			});
			List<int> list = new List<int>();
			string[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				string text = array2[i];
				// int.Parse throws on any entry that is not a whole number, including an empty
				// entry from a trailing '|'.
				list.Add(int.Parse(text));
			}
			if (list.Contains(questId))
			{
				// A skipped quest deactivates the popup and returns without any sound or text.
				base.gameObject.SetActive(false);
				return;
			}
		}
		MissionTable missionTable = MissionCSVRepository.Instance.Find(questId);
		this.QuestCompleteLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(70110), missionTable.Title);
		SoundEffectManager.Instance.PlayClip(this.SoundName, true);
		this.Show();
	}

	public void OnButtonGoMain()
	{
		this.Hide();
		SceneManager.Instance.ChangeScene("SceneMain", false);
	}

	public override void Hide()
	{
		// Cleared before the base Hide, on every close path including OnButtonGoMain.
		GamePlayer.Instance.MissionComponent.DelayedQuestId = -1;
		base.Hide();
	}
}
