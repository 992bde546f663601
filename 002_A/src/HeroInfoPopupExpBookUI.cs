/*
 * Draws one experience-book cell for the hero level-up popup. Init stores the book's ObjectId and
 * its owning HeroInfoPopupExpUpUI and sets the icon, grade frame and count; a click passes that
 * ObjectId back to the owner.
 */
using UnityEngine;

using A;
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Character;

public class HeroInfoPopupExpBookUI : MonoBehaviour
{
    [SerializeField] UISprite ExpBookIcon;
    [SerializeField] UISprite ExpBookIconBack;
    [SerializeField] UILabel ItemAmount;

    public int ItemObjectId = 0;

    // ExpUpUI의 이벤트 핸들러
    private HeroInfoPopupExpUpUI heroInfoPopupExpUpUI;

    /// <summary>
    /// ItemObjectId falls back to 0 when itemCsv is null, and the else branch below hides the
    /// icon.
    /// </summary>
    public void Init(CommonObjectTableCSV itemCsv, int amount, HeroInfoPopupExpUpUI buttonEventHandler)
    {
        ItemObjectId = itemCsv != null ? itemCsv.ObjectId : 0;
        heroInfoPopupExpUpUI = buttonEventHandler;

        if (itemCsv != null)
        {
            ExpBookIcon.gameObject.SetActive(true);

            NGUIService.SetUISprite("ItemUI", itemCsv.IconName, ExpBookIcon);

            // 아이템의 등급에 따른 테두리 처리
            if (ExpBookIconBack != null)
            {
                var spriteName = ItemIconUI.GetItemGradeSpriteName(itemCsv.Grade);
                NGUIService.SetUISprite("NewGameUI", spriteName, ExpBookIconBack);
            }

                // The count label is only set when there is a book to show.
                SetAmount(amount);
        }
        else
        {
            ExpBookIcon.gameObject.SetActive(false);
        }
    }

    public void SetAmount(int amount)
    {
        ItemAmount.text = amount.ToString();
    }

    /// <summary>
    /// With no owner set, a click is forwarded only while the "expbook_hardcode" tutorial flag is
    /// on. In that case it looks up the object named by the current tutorial step and calls that
    /// cell's OnClicked, which reaches whatever owner that cell has.
    /// </summary>
    public void OnClicked()
    {
        if (heroInfoPopupExpUpUI != null)
        {
            heroInfoPopupExpUpUI.OnClickExpBook(ItemObjectId);
        }
        else if(TutorialManager.Instance.IsMetaActive("expbook_hardcode"))
        {
            // 경험치 강화버튼에 바인딩 되는 함수라서 튜토리얼 하드코딩 진행
            GameObject btn = GameObject.Find(TutorialManager.Instance.GetCurrentStep().button);
            if (btn != null && btn.GetComponent<HeroInfoPopupExpBookUI>() != null)
                btn.GetComponent<HeroInfoPopupExpBookUI>().OnClicked();
        }
    }
}
