// Stand-in for the Naver Cafe SDK (GLink): the cafe screens and widget calls are accepted and logged.
using UnityEngine;

public class GLink : IGLink
{
	private static GLink instance;

	private GLink()
	{
		Debug.Log("GLink init: cafe " + GLinkConfig.CafeId + ", client " + GLinkConfig.NaverLoginClientId);
	}

	public static IGLink sharedInstance()
	{
		if (instance == null)
		{
			instance = new GLink();
		}
		return instance;
	}

	private static void Log(string call)
	{
		Debug.Log("GLink " + call);
	}

	/// <summary>
	/// Each call here only writes a log line. Unlike the Naver Cafe SDK, no cafe screen opens, no
	/// post is made, and no widget starts or stops.
	/// </summary>
	public void executeHome() { Log("executeHome"); }
	public void executeNotice() { Log("executeNotice"); }
	public void executeEvent() { Log("executeEvent"); }
	public void executeMenu() { Log("executeMenu"); }
	public void executeProfile() { Log("executeProfile"); }
	public void executeArticle(int articleId) { Log("executeArticle " + articleId); }
	public void executeArticlePost(int menuId, string subject, string content) { Log("executeArticlePost " + menuId + ": " + subject); }
	public void executeArticlePostWithImage(int menuId, string subject, string content, string filePath) { Log("executeArticlePostWithImage " + menuId + ": " + subject + ", " + filePath); }
	public void executeArticlePostWithVideo(int menuId, string subject, string content, string filePath) { Log("executeArticlePostWithVideo " + menuId + ": " + subject + ", " + filePath); }
	public void syncGameUserId(string gameUserId) { Log("syncGameUserId " + gameUserId); }
	public void startWidget() { Log("startWidget"); }
	public void stopWidget() { Log("stopWidget"); }
	public void setUseWidgetVideoRecord(bool useVideoRecord) { Log("setUseWidgetVideoRecord " + useVideoRecord); }
	public void setShowWidgetWhenUnloadSDK(bool useWidget) { Log("setShowWidgetWhenUnloadSDK " + useWidget); }
	public void executeMore() { Log("executeMore"); }
}
