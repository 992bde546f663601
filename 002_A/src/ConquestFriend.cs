/*
 * Shows one friend row in the conquest friend picker. SetFriend fills the name, rank text, league
 * frame, a currency icon for the table's SocialPoint amount and a profile or hero thumbnail. It
 * also keeps the owning ConquestFriendsSelector. A touch toggles the selection mark and reports
 * the new state to that selector, which keeps the selected list.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;

public class ConquestFriend : MonoBehaviour
{
    public int FriendIndex;

    [SerializeField]
    private GameObject IsSelected;

    [SerializeField]
    private UILabel Name;
    [SerializeField]
    private UILabel Rank;
    [SerializeField]
    private ProfileThumb Thumb;
    [SerializeField]
    private UISprite LeagueGrade;

    [SerializeField]
    private ItemIconUI ItemIcon;

    [SerializeField]
    private ConquestFriendsSelector FriendSelector;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetFriend(FriendInfo friendInfo, bool isSelected, ConquestFriendsSelector selector, int socialPoint)
    {
        // The account number is the key the selector stores in its selected-friends list.
        FriendIndex = friendInfo.AccountNo;
        Name.text = friendInfo.UserName;
        Rank.text = string.Format(GameData.UITextRepository.Instance.GetText(80000), friendInfo.Rank);
        NGUIService.SetLeagueGradeFrame(LeagueGrade, friendInfo.LeagueGrade);
        IsSelected.gameObject.SetActive(isSelected);

        //아이템 초기화
        CommonItemObject commonItemObject = new CommonItemObject((int)Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, 6, socialPoint);
        NGUIService.SetCommonIcon(ItemIcon.transform, commonItemObject);
        ItemIcon.AddTooltipHandler(commonItemObject);

        if (Thumb && friendInfo != null)
        {
            // A profile image URL is used when present; otherwise the thumbnail falls back to the
            // friend's hero.
            if(!string.IsNullOrEmpty(friendInfo.ProfileImageURL))
            {
                Thumb.SetUrlThumb(friendInfo.AccountNo, friendInfo.ProfileImageURL);
            }
            else
            {
                Thumb.SetHeroThumb(friendInfo.AccountNo, friendInfo.ThumbnailHeroId);
            }
        }

        FriendSelector = selector;
    }

    public void OnTouchFriend()
    {
        // Selecting is refused once the selector reports the friend limit is reached; deselecting
        // is not limited.
        if (IsSelected.gameObject.activeSelf != true && FriendSelector.CanAddAFriend() != true)
        {
            return;
        }

        IsSelected.gameObject.SetActive(IsSelected.gameObject.activeSelf != true);

        if (FriendSelector)
        {
            FriendSelector.OnTouchFriend(FriendIndex, IsSelected.gameObject.activeSelf);
        }
    }
}
