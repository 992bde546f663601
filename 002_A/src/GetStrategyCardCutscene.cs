/*
 * Shows a strategy card reward when the card id exists, and otherwise stays hidden; finishing
 * notifies SceneManager, and the cutscene end cancels the UI block.
 */
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class GetStrategyCardCutscene : CutsceneBase
{
	[SerializeField]
	private StrategyCardUI CardUI = null;

	public void ShowGetStrategyCardCutscene(int cardId)
	{
		CardData cardData = CardDataRepository.Instance.Find(cardId);
		if (cardData != null)
		{
			if (CardUI)
			{
				CardUI.Init(cardId);
			}

			SoundEffectManager.Instance.PlayClip("sfx_reward_strategycard", true);
			gameObject.SetActive(true);

			// Called here with no duration argument, unlike the hero and skin cutscenes.
			SceneManager.Instance.BlockUIInteraction();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public override void OnTouchToFinish()
	{
		base.OnTouchToFinish();

		SceneManager.Instance.OnReceivedObjCutsceneFinished();
	}

	public override void OnCutsceneFinished()
	{
		SceneManager.Instance.CancelBlockUIInteraction();
	}
}
