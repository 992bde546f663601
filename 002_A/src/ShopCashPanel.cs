/*
 * Scrollable list of cash products. On each enable it fetches the cash-category IAP entries
 * ordered by ProductId and initialises one row per entry. Row objects are rebuilt from the prefab
 * at IAPPrefabPath only when the grid's child count no longer matches the number of entries. It
 * also fills the two warning labels and lines them up side by side.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopCashPanel : MonoBehaviour
{
    [SerializeField] private string IAPPrefabPath = string.Empty;
    [SerializeField] private UIGrid Grid;
    [SerializeField] private UIScrollView ScrollView;
    [SerializeField] private UILabel WarningText; //주의. 보석 4개 이상의 우편발송용 쿠폰은 보너스 보석 지급에서 도달 개수만을 따집니다.
    [SerializeField] private UILabel CheckWarningDetailText; //보석 구매 주의사항 확인하기

    private List<UnitIAPBase> IAPList = new List<UnitIAPBase>();

    protected virtual void OnEnable()
    {
        Refresh();
        SetTexts();
    }

    protected void Refresh()
    {
        // The list is rebuilt each time the panel is enabled, so rows reflect the repository at
        // that moment.
        var sortedList = GetSortedList();

        int itemCount = sortedList.Count();
        // The grid's children are compared, not IAPList, so rows are recreated whenever the grid's
        // contents stop matching the data.
        if (Grid.transform.childCount != itemCount)
        {
            CreateList(sortedList.Count());
        }

        // If rows couldn't be created (empty path or prefab not found), the counts differ and the
        // existing rows are left untouched.
        if (itemCount != IAPList.Count)
        {
            return;
        }

        for (int idx = 0; idx < itemCount; ++idx)
        {
            IAPList[idx].Init(sortedList.ElementAt(idx));
        }
        Grid.Reposition();
        ScrollView.ResetPosition();
    }

    private void CreateList(int count)
    {
        IAPList.Clear();
        NGUIService.DestroyAllChildUI(Grid.transform);

        // Existing rows are already destroyed at this point, so an empty path leaves the grid
        // empty.
        if (string.IsNullOrEmpty(IAPPrefabPath))
            return;

        GameObject pref = ResourceWrapper.Load<GameObject>(IAPPrefabPath);
        if (pref == null)
            return;

        for (int idx = 0; idx < count; ++idx)
        {        
            GameObject go = NGUITools.AddChild(Grid.gameObject, pref);        
            IAPList.Add(go.GetComponent<UnitIAPBase>());
        }
    }

    private void SetTexts()
    {
        if (WarningText)
            WarningText.text = GameData.UITextRepository.Instance.GetText(22130);
        if (CheckWarningDetailText)
            CheckWarningDetailText.text = GameData.UITextRepository.Instance.GetText(22131);

        NGUIService.AlignObjectsPositionWidth(0f, 10f, new UIWidget[] { WarningText, CheckWarningDetailText });
    }

    /// <summary>
    /// 주의사항 확인하기 버튼
    /// </summary>
    public void OnTouchWarningWarning()
    {
        GameDataUtility.ShowRefundPolicyWebView();
    }

    /// <summary>
    /// Subclasses can override this to list another category or order; OrderBy sorts by ascending
    /// ProductId and keeps the table order for ties.
    /// </summary>
    protected virtual IEnumerable<IAPInformationTable> GetSortedList()
    {
        var query = A.IAPInformationRepository.Instance.GetList(IAPInformationTable.IAPCategory.Cash, false).OrderBy(item => item.ProductId);

        return query;
    }
}
