/*
 * Runs the profile image step as a task. It loads the image table and compares the player's stored
 * profile image URL with the one received. When they differ, it starts a download and waits for a
 * ProfileThumbMessage before reporting success.
 */
#define LOCAL_MODE
using System.Collections;

using UnityEngine;

using Assets.GameClient.Script;

internal class ProfileImageDownloadTask : AbstractTask
{
	/// <summary>
	/// Set only by HandleProfileThumbMessage, and read by the wait in DownloadProfileImage.
	/// </summary>
	private bool downloadImage = false;
	
	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(ProfileThumbMessage), HandleProfileThumbMessage);
	}
	
	private void OnDestroy()
	{
		MessagingSystem.Instance.DetachListener(typeof(ProfileThumbMessage), HandleProfileThumbMessage);
	}
	
	private bool HandleProfileThumbMessage(BaseMessage msg)
	{
		ProfileThumbMessage message = msg as ProfileThumbMessage;
		if (message != null)
		{
			downloadImage = true;
			return true;
		}
		return false;
	}
	
	public override void Execute()
	{
		StartCoroutine(DownloadProfileImage());
	}
	
	private IEnumerator DownloadProfileImage()
	{
		State = TaskState.Started;
		ProfileImageManager.Instance.LoadTable();

		// 새로운 프로필 이미지가 수신되었는지 체크
		string imagePath = NPAManager.Instance.strPictureUrl;
		if (!string.IsNullOrEmpty(imagePath))
		{
			// A matching URL needs no download, so the task succeeds at once.
			if (string.Compare(GamePlayer.Instance.ProfileImageURL, imagePath) == 0)
			{
				State = TaskState.Success;
				yield return null;
				yield break;
			}
			else
			{
				// 새로 수신된 이미지는 기본 리소스와 다른 것이므로 다운로드 함
				ProfileImageManager.Instance.LoadImage(GamePlayer.Instance.AccountId, imagePath);
				
				// 이미지를 다운로드 받을 때 까지 대기
				yield return new WaitUntil(() => { return downloadImage == true; });
			}
		}
		// An empty received URL also ends here as success, without a download.
		State = TaskState.Success;
		yield return null;
	}
}
