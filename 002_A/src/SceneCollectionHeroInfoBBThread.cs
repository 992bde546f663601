/*
 * One bulletin board row that fills in the name, comment and like count and sizes its backgrounds
 * to fit the comment. A like changes the displayed count only when a successful result arrives
 * while this row is still waiting for one.
 */
using UnityEngine;

public class SceneCollectionHeroInfoBBThread : MonoBehaviour
{
	private const int minHeight = 50;

	[SerializeField]
	private UISprite Background;

	[SerializeField]
	private UILabel Name;

	[SerializeField]
	private UISprite NameBg;

	[SerializeField]
	private UILabel Content;

	[SerializeField]
	private UILabel LikeCount;

	[SerializeField]
	private GameObject ButtonDelete;

	private int mThreadIndex;

	private int mLikeCount;

	private bool hasClickedLike;

	public void Init(int threadIndex, string name, string content, int likeCount, bool isMyThread)
	{
		this.mThreadIndex = threadIndex;
		this.Name.text = name;
		this.Content.text = content;
		this.LikeCount.text = likeCount.ToString();
		this.mLikeCount = likeCount;
		// Backgrounds grow with comments taller than 50: a content height of 80 gives heights of
		// 100 and 94. Shorter comments use the minimums of 50 and 44.
		if (this.Content.height > 50)
		{
			this.Background.height = this.Content.height + 20;
			this.NameBg.height = this.Content.height + 14;
		}
		else
		{
			this.Background.height = 50;
			this.NameBg.height = 44;
		}
		this.ButtonDelete.SetActive(isMyThread);
	}

	public void OnClickLike()
	{
		SendManager.SendHeroBoardLike(this.mThreadIndex);
		this.hasClickedLike = true;
	}

	public void OnLikeResult(bool succeeded)
	{
		if (this.hasClickedLike)
		{
			if (succeeded)
			{
				UILabel likeCount = this.LikeCount;
				int num;
				this.mLikeCount = (num = this.mLikeCount + 1);
				likeCount.text = num.ToString();
			}
			this.hasClickedLike = false;
		}
	}

	public void OnClickDelete()
	{
		SendManager.SendHeroBoardDelete(this.mThreadIndex);
		// The row is hidden right away; the board only repositions when the delete message
		// arrives.
		base.gameObject.SetActive(false);
	}
}
