/*
 * Drives a patch progress popup. It listens on the shared messaging system for
 * PatchLabelChangeMessage updates and redraws an overall gauge and a per-item gauge from each one.
 * Once the last item reaches 100 percent, it swaps to a finished panel. It also pages through
 * numbered cartoon textures loaded from resources, wrapping between 1 and Pagecount. Closing
 * queues PatchPopupClosedMessage before the popup hides itself.
 */
using UnityEngine;
using System.Collections;

public class PatchPopup : MonoBehaviour
{
	[SerializeField]
	private UITexture CartoonTexture;

	[SerializeField]
	private GameObject GaugeWidget;

	[SerializeField]
	private GameObject FinishedWidget;

	[SerializeField]
	private UIProgressBar totalGauge;

	[SerializeField]
	private UILabel totalText;

	[SerializeField]
	private UIProgressBar singleGauge;

	[SerializeField]
	private UILabel singleText;

	[SerializeField]
	private UILabel flavorText;

	[SerializeField]
	private int Pagecount;

	/// <summary>
	/// Current cartoon page, kept in 1..Pagecount by the next and previous handlers and reset to 1
	/// on enable.
	/// </summary>
	private int CartoonIndex;

	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(PatchLabelChangeMessage), HandlePatchLabelChangeMessage);
	}

	private void OnDestroy()
	{
		// Detaches only while the messaging singleton is still alive.
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(PatchLabelChangeMessage), HandlePatchLabelChangeMessage);
		}
	}

	private bool HandlePatchLabelChangeMessage(BaseMessage msg)
	{
		var message = msg as PatchLabelChangeMessage;
		// Returns true only for a PatchLabelChangeMessage; any other message type is reported as
		// not handled.
		if (message != null)
		{
			SetGaugeValue(message.comment, message.totalCount, message.currentCount, message.percent, message.totalBytes);
			return true;
		}

		return false;
	}

	protected void OnEnable()
	{
		GaugeWidget.SetActive(true);
		FinishedWidget.SetActive(false);

		CartoonIndex = 1;

		StartCoroutine(LoadCartoonCoroutine());
	}

	private IEnumerator LoadCartoonCoroutine()
	{
		// The first page loads at the end of the frame after enabling rather than inside OnEnable.
		yield return new WaitForEndOfFrame();
		LoadCartoon();
	}

	private void LoadCartoon()
	{
		try 
		{
			if( null != CartoonTexture )
            {
                // Unused assets are unloaded before the next page loads. The path pads the index
                // to three digits, so page 7 becomes Returners_007.
                Resources.UnloadUnusedAssets();
                string path = string.Format("Textures/Cartoon/Returners_{0:D3}", CartoonIndex);
                CartoonTexture.mainTexture = ResourceWrapper.Load(path) as Texture;
            }
		}
		catch (System.Exception ex)
		{
			SceneManager.Instance.ShowExceptionPopup("카툰 로딩 에러", ex);
		}
	}

	private void SetGaugeValue(string comment, int totalCount, int currentCount, int percent, long totalBytes)
	{
		flavorText.text = comment;

		totalText.text = string.Format("{0} / {1}", currentCount, totalCount);
		// Uses currentCount - 1, so the bar counts the items finished before the current one: item
		// 3 of 5 gives 0.4.
		totalGauge.value = (currentCount - 1) / (float)totalCount;

		// Downloaded KB is totalBytes * percent / 100 / 1024 in integer math: 2,048,000 bytes at
		// 50 percent shows 1000KB / 2000KB.
		singleText.text = string.Format("{0}% ( {1}KB / {2}KB )", percent, totalBytes * percent / 102400, totalBytes / 1024);
		singleGauge.value = percent / 100f;

		// Completion needs both the last item and 100 percent; only then does the finished panel
		// replace the gauges.
		if (totalCount == currentCount && percent == 100)
		{
			ProcessPatchCompleted();
		}
	}

	private void ProcessPatchCompleted()
	{
		GaugeWidget.SetActive(false);
		FinishedWidget.SetActive(true);
	}

	public void OnButtonNextPressed()
	{
		if (null != CartoonTexture)
		{
			CartoonIndex++;
			// Stepping past the last page wraps back to page 1, and stepping before page 1 wraps
			// to Pagecount.
			if (CartoonIndex > Pagecount)
			{
				CartoonIndex = 1;
			}

			LoadCartoon();
		}
	}

	public void OnButtonPrevPressed()
	{
		if (null != CartoonTexture)
		{
			CartoonIndex--;
			if (CartoonIndex < 1)
			{
				CartoonIndex = Pagecount;
			}

			LoadCartoon();
		}
	}

	public void OnButtonClose()
	{
		MessagingSystem.Instance.QueueMessage(new PatchPopupClosedMessage());
		gameObject.SetActive(false);
	}
}
