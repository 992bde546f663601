/*
 * Shows the image, title and text of one help entry each time a SelectHelpInfoContentsMessage
 * arrives. Init looks the id up, clears all three parts when it is unknown, and resets the scroll
 * view.
 */
using UnityEngine;

public class HelpInfoContentsUI : MonoBehaviour 
{
	[SerializeField]
	private UIScrollView ScrollView;
	
	[SerializeField]
	private UITexture ContentsImage;
	
	[SerializeField]
	private UILabel ContentsTitle;
	
	[SerializeField]
	private UILabel ContentsText;
	
	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(SelectHelpInfoContentsMessage), HandleSelectHelpInfoContentsMessage);
	}
	
	private void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(SelectHelpInfoContentsMessage), HandleSelectHelpInfoContentsMessage);
		}
		
		// Drops the texture reference before unloading unused assets so the loaded help image is
		// no longer held by this label.
		ContentsImage.mainTexture = null;
		
        Resources.UnloadUnusedAssets();
	}
	
	bool HandleSelectHelpInfoContentsMessage(BaseMessage msg)
	{
		var selectHelpInfoContentsMsg = msg as SelectHelpInfoContentsMessage;
		
		if (selectHelpInfoContentsMsg != null)
		{
			Init(selectHelpInfoContentsMsg.Id);
		}
		
		// Returns true whether or not the message had the expected type.
		return true;
	}	
		
	void Init(int id)
	{
		HelpInfoCSV csv = null;

		if (HelpInfoSQLiteRepository.Instance.TryGetValue(id, out csv))
		{
			ContentsImage.mainTexture = ResourceWrapper.Load<Texture>(csv.ContentsImage);
	
			ContentsTitle.text = csv.ContentsTitle;
			ContentsText.text = csv.ContentsText;
		}
		else
		{
			ContentsImage.mainTexture = null;
			
			ContentsTitle.text = string.Empty;
			ContentsText.text = string.Empty;
		}
			
		if (ScrollView)
		{
			ScrollView.ResetPosition();
		}
	}
}
