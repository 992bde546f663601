/// <summary>
/// Commands that open views such as home, notice, events, menu, profile or a given article, post
/// articles with an optional image or video file path, sync the game user id, and start, stop and
/// configure a widget.
/// </summary>
public interface IGLink
{
	// 기본 정보
	void executeHome();
	void executeNotice();
	void executeEvent();
	void executeMenu();
	void executeProfile();
	void executeArticle(int articleId);
	void executeArticlePost(int menuId, string subject, string content);
	void executeArticlePostWithImage(int menuId, string subject, string content, string filePath);
	void executeArticlePostWithVideo(int menuId, string subject, string content, string filePath);

	// Game 특화 정보
	void syncGameUserId(string gameUserId);

	// Widget Only
	void startWidget();
	void stopWidget();
	void setUseWidgetVideoRecord(bool useVideoRecord);
	void setShowWidgetWhenUnloadSDK(bool useWidget);
	void executeMore();
}
