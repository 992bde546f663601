/*
 * Draws one growth-package tab: a name label and a progress label, each in an active and an
 * inactive look, plus a reward notice. GrowthPackagePopup creates the tab, calls Init with its
 * package type, then calls SetCount and SetNotice on every redraw. A click broadcasts a
 * tab-selected message; every button, this one included, receives it and shows its active objects
 * only when the message's type equals its own.
 */
using UnityEngine;

public class GrowthPackageTabButton : MonoBehaviour
{
    [SerializeField]
    private UILabel ActiveConditionName;
    [SerializeField]
    private UILabel ActiveConditionState;
    [SerializeField]
    private UILabel InactiveConditionName;
    [SerializeField]
    private UILabel InactiveConditionState;

    // 키고 끌 오브젝트 리스트
    [SerializeField]
    private GameObject ActiveObjects;
    [SerializeField]
    private GameObject InactiveObjects;
    [SerializeField]
    private GameObject RewardNotice;

    // 탭의 타입 (그로스 패키지 1 or 2 or 3 or 4)
    private GrowthPackageType TabType = GrowthPackageType.Package1;

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(GrowthPackageTabButtonSelectedMessage), HandleGrowthPackageTabButtonSelectedMessage);
    }

    private void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(GrowthPackageTabButtonSelectedMessage), HandleGrowthPackageTabButtonSelectedMessage);
        }
    }

    /// <summary>
    /// Any other message type returns false and changes nothing.
    /// </summary>
    private bool HandleGrowthPackageTabButtonSelectedMessage(BaseMessage msg)
    {
        var message = msg as GrowthPackageTabButtonSelectedMessage;

        if (message != null)
        {
            ActiveObjects.SetActive(message.TabType == TabType);
            InactiveObjects.SetActive(!(message.TabType == TabType));
            return true;
        }

        return false;
    }

    // 패키지 정보 초기화.
    public void Init(GrowthPackageType type)
    {
        // Init must run before SetCount, because SetCount picks its text id from TabType, which
        // otherwise stays Package1.
        TabType = type;

        SetLabel();
    }

    // 라벨 텍스트 설정.
    private void SetLabel()
    {
        var labelName = GrowthPackagePopup.GetGrowPackageCategoryString(TabType);

        ActiveConditionName.text = labelName;
        InactiveConditionName.text = labelName;

        // The state labels stay empty until the popup's first SetCount call.
        ActiveConditionState.text = string.Empty;
        InactiveConditionState.text = string.Empty;
    }

    // 버튼 클릭.
    public void OnClicked()
    {
        MessagingSystem.Instance.TriggerMessage(new GrowthPackageTabButtonSelectedMessage(TabType));
    }

    // 공지 켜기.
    public void SetNotice(bool show)
    {
        RewardNotice.SetActive(show);
    }

    // 유저 현황 표시.
    public void SetCount(int count, bool maxReached)
    {
        // A type outside Package1 to Package4 leaves conditionid at 0.
        var conditionid = 0;

        switch (TabType)
        {
            case GrowthPackageType.Package1:
                conditionid = (int)TextKey.COMMON_GROWTH_PACKAGE_01_CONDITION;
                break;

            case GrowthPackageType.Package2:
                conditionid = (int)TextKey.COMMON_GROWTH_PACKAGE_02_CONDITION;
                break;

            case GrowthPackageType.Package3:
                conditionid = (int)TextKey.COMMON_GROWTH_PACKAGE_03_CONDITION;
                break;

            case GrowthPackageType.Package4:
                conditionid = (int)TextKey.COMMON_GROWTH_PACKAGE_04_CONDITION;
                break;

            default:
                break;
        }

        string text;

        // Example: count 7 and not finished gives the condition text formatted with "7". Once
        // maxReached is true, count is ignored and both looks show the completed text.
        if (maxReached)
        {
            text = GameData.UITextRepository.Instance.GetText((int)TextKey.COMMON_GROWTH_PACKAGE_COMPLETED);
        }
        else
        {
            text = GameData.UITextRepository.Instance.GetText(conditionid, count.ToString());
        }

        ActiveConditionState.text = text;
        InactiveConditionState.text = text;
    }
}
