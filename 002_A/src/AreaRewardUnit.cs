/*
 * One reward marker on the area star track. Init picks the button sprite from position and claim
 * state, shows the star cost only while unclaimed, flags a reward that can be claimed and sets the
 * gauge fill. A click forwards the stored index to AreaRewardInfo's popup.
 */
using UnityEngine;




public class AreaRewardUnit : MonoBehaviour
{

    #region Serialized Fields

    [SerializeField]
    private UIButton StarRewardIcon;

    [SerializeField]
    private UILabel RewardStarCount;

    [SerializeField]
    private UISprite StarIcon;

    [SerializeField]
    private GameObject RewardReceived;

    [SerializeField]
    private UISprite StarRewardGauge;

    [SerializeField]
    private GameObject StarRewardNotification;

    #endregion



    int rewardIndex = 0;
    public void Init(int index, bool isAbleToReceive, bool isReceived, int starCount, float gaugeAmount)
    {
        rewardIndex = index;

        // Sprite names count from one: index 0 gives Explore_RewardBTN_01, and a claimed reward
        // appends _open.
        NGUIService.SetUIButtonSprite("NewGameUI", "CBT_Button/Explore_RewardBTN_0" + (index + 1).ToString() + (isReceived ? "_open" : ""), StarRewardIcon);
        RewardStarCount.gameObject.SetActive(!isReceived);
        StarIcon.gameObject.SetActive(!isReceived);
        StarRewardNotification.SetActive(isAbleToReceive && !isReceived);
        RewardReceived.SetActive(isReceived);

        if (!isReceived)
        {
            RewardStarCount.text = starCount.ToString();
            NGUIService.AlignObjectsPositionWidth(0, 0, StarIcon, RewardStarCount);
        }

        StarRewardGauge.fillAmount = gaugeAmount;
    }

    public void OnClicked()
    {
        SceneManager.SendMessage<AreaRewardInfo>("ShowRewardInfoPopup", rewardIndex);
    }
}
