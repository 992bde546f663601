/*
 * Builds and drives an auto-scrolling carousel of gacha event banners. OnEnable calls RefreshList,
 * which collects the ids of the current today-legend event, the mileage event and every gacha
 * festival event. It rebuilds the banners through CreateList only when the child count or the id
 * sequence differs from EventIdList. CreateList instantiates one prefab per event, lays the
 * banners side by side through SetChild, and hooks the drag and center callbacks. Update moves the
 * scroll view by DragAmount every AutoScrollInterval seconds while no drag is in progress, and
 * OnDragStart/OnDragEnd reset that timer and turn a drag into one page move.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class GachaPanel_BannerHandler : MonoBehaviour
{
    [SerializeField]
    private string TodayLegendPrefabPath = "Prefab/UI/Scene/SceneShop/Gacha/Banner_TodayLegend";
    [SerializeField]
    private string MileagePrefabPath = "Prefab/UI/Scene/SceneShop/Gacha/Banner_Mileage";
    [SerializeField]
    private string GachaFesPrefabPath = "Prefab/UI/Scene/SceneShop/Gacha/Banner_GFes";

    [SerializeField]
    private UIScrollView ScrollView;
    [SerializeField]
    private UICenterOnChild CenterOnChild;
    [SerializeField]
    private GachaEventBanner_Indicator Indicator;

    [SerializeField]
    private UIWrapContent WrapContents;

    /// <summary>
    /// Seconds between automatic page moves, counted from LastUpdate.
    /// </summary>
    private float AutoScrollInterval = 5f;
    /// <summary>
    /// Time.time of the last page move, list refresh or drag end; each of these restarts the
    /// auto-scroll countdown.
    /// </summary>
    private float LastUpdate = 0f;
    /// <summary>
    /// One page step: this value shifts the content 400 units left, and its negation shifts it back
    /// right.
    /// </summary>
    private Vector2 DragAmount = new Vector2(-400f, 0f);
    private Vector2 DragStartPos;
    private bool IsDragging;

    /// <summary>
    /// Banner transforms in creation order; a banner's index here is the dot index passed to the
    /// indicator.
    /// </summary>
    private List<Transform> ScrolledObjectList = new List<Transform>();

    /// <summary>
    /// Event ids the current banners were built for, in the order RefreshList collects them, so
    /// SequenceEqual can detect any change.
    /// </summary>
    private List<int> EventIdList = new List<int>();

    private void Start()
    {
    }

    private void Update()
    {
        UpdateCenter();
    }

    private void OnEnable()
    {
        RefreshList();
    }

    private void RefreshList()
    {
        List<int> currentEventIdList = new List<int>();

        var todayLegendCount = 0;
        int id;
        EventTask eventTask;
        if (GamePlayer.Instance.EventComponent.TryGetCurrentEvent("GACHA_TODAY_LEGEND", out id, out eventTask))
        {
            ++todayLegendCount;
            currentEventIdList.Add(id);
        }

        var mileageCount = 0;
        if (GamePlayer.Instance.EventComponent.TryGetCurrentEvent("GACHA_MILEAGE", out id, out eventTask))
        {
            ++mileageCount;
            currentEventIdList.Add(id);
        }

        var gfesEventList = GamePlayer.Instance.EventComponent.GetGachaFestivalEventList();
        var gfesCount = gfesEventList.Count;
        currentEventIdList.AddRange(gfesEventList.Select(item => item.Key));

        var childCount = WrapContents.transform.childCount;
        var eventCount = todayLegendCount + mileageCount + gfesCount;
        
        // Rebuild when the banner count differs or the ids or their order changed; for example,
        // the same two events in swapped order still trigger CreateList.
        if (childCount != eventCount || !EventIdList.SequenceEqual(currentEventIdList))
        {
            CreateList();
        }

        // Each time the panel is enabled it starts on the first banner and restarts the
        // auto-scroll countdown.
        if (ScrolledObjectList.Count > 0)
        {
            CenterOnChild.CenterOn(ScrolledObjectList[0]);
            LastUpdate = Time.time; 
        }
    }

    private void UpdateCenter()
    {
        //터치중이 아닐때, 
        if(!IsDragging && LastUpdate + AutoScrollInterval < Time.time && 2 <= ScrolledObjectList.Count)
        {
            LastUpdate = Time.time;
            ScrollView.MoveRelative(DragAmount);
            // Recenter waits for a fixed update so that it runs after the relative move;
            // UICenterOnChild then snaps to the nearest banner and reports it through onCenter.
            StartCoroutine(SetCenterOnChild());
        }
    }

    private IEnumerator SetCenterOnChild()
    {
        yield return new WaitForFixedUpdate();
        CenterOnChild.Recenter();
    }

    //일일 이벤트 그리기..
    private void CreateList()
    {
        // EventIdList is rebuilt in the same order RefreshList uses, and an id is recorded even
        // when its prefab fails to load.
        EventIdList.Clear();

        NGUIService.DestroyAllChildUI(WrapContents.transform);
        ScrolledObjectList.Clear();

        // Children are added while the wrap container is inactive, and it is shown again only
        // after every position is set.
        WrapContents.gameObject.SetActive(false);
        Vector3 pos = Vector3.zero;

        int id;
        EventTask eventTask;
        if (GamePlayer.Instance.EventComponent.TryGetCurrentEvent("GACHA_TODAY_LEGEND", out id, out eventTask))
        {
            EventIdList.Add(id);

            GameObject prefab = ResourceWrapper.Load<GameObject>(TodayLegendPrefabPath);
            if (prefab != null)
            {
                var childUI = NGUITools.AddChild(WrapContents.gameObject, prefab);
                pos = SetChild(childUI, id, pos);
            }
        }

        if (GamePlayer.Instance.EventComponent.TryGetCurrentEvent("GACHA_MILEAGE", out id, out eventTask))
        {
            EventIdList.Add(id);

            GameObject prefab = ResourceWrapper.Load<GameObject>(MileagePrefabPath);
            if (prefab != null)
            {
                var childUI = NGUITools.AddChild(WrapContents.gameObject, prefab);
                pos = SetChild(childUI, id, pos);
            }
        }

        var gfesEventList = GamePlayer.Instance.EventComponent.GetGachaFestivalEventList();
        // The festival prefab is loaded once and shared by every festival banner.
        GameObject gfesPrefab = ResourceWrapper.Load<GameObject>(GachaFesPrefabPath);
        foreach (var eventId in gfesEventList.Select(item => item.Key))
        {
            EventIdList.Add(eventId);

            if (gfesPrefab != null)
            {
                var childUI = NGUITools.AddChild(WrapContents.gameObject, gfesPrefab);
                pos = SetChild(childUI, eventId, pos);
            }
        }

        WrapContents.gameObject.SetActive(true);
        // One indicator dot per recorded event id.
        Indicator.Init(EventIdList.Count);
        CenterOnChild.onCenter = OnCenter;
    }

    private Vector3 SetChild(GameObject child, int idEvent, Vector3 pos)
    {
        var either = child.GetComponent<GachaEventBannerBase>();

        if (either != null) 
        { 
            either.SetEventId(idEvent); 
        }

        AddDragHandler(child);

        return AddChildToListAndSetLocalPos(either.transform, pos);
    }

    /// <summary>
    /// 리스트에 추가 및 위치 계산.
    /// </summary>
    private Vector3 AddChildToListAndSetLocalPos(Transform child, Vector3 prevPos)
    {
        ScrolledObjectList.Add(child);
        // Banners are laid out left to right from x = 0. Each is centered half its width past the
        // previous right edge, and the new right edge is returned. With two widths of 400, the
        // centers land at 200 and 600 and the edge ends at 800; width / 2 is integer division, so
        // a width of 401 centers at 200.
        int width = child.GetComponent<UIWidget>().width;
        child.localPosition = prevPos + new Vector3(width / 2, 0, 0);
        return prevPos + new Vector3(width, 0, 0);
    }

    private void AddDragHandler(GameObject child)
    {
        UIEventTrigger trigger = child.GetComponent<UIEventTrigger>();
        if (trigger != null)
        {
            trigger.onDragStart.Add(new EventDelegate(OnDragStart));
            trigger.onDragEnd.Add(new EventDelegate(OnDragEnd));
        }
    }

    public void OnDragStart()
    {
        IsDragging = true;
        DragStartPos = UICamera.currentTouch.pos;
    }

    public void OnDragEnd()
    {
        IsDragging = false;
        // Resetting LastUpdate gives a full interval before auto-scroll resumes.
        LastUpdate = Time.time;

        // 이벤트가 없으면 드래그 처리를 무시한다.
        if (EventIdList.Count < 1)
        {
            return;
        }

        // A drag longer than 10 units on x becomes exactly one page move. A leftward drag moves by
        // DragAmount and a rightward one by its negation; shorter drags add no move here.
        Vector2 dragLength = UICamera.currentTouch.pos - DragStartPos;
        if (Mathf.Abs(dragLength.x) > 10f)
        {
            ScrollView.MoveRelative(dragLength.x < 0 ? DragAmount : -DragAmount);    
        }
    }

    private void OnCenter(GameObject go)
    {
        if (Indicator)
        {
            // Finds the centered banner's index by matching its GameObject and lights that dot; a
            // GameObject not in the list leaves the indicator unchanged.
            for (int i = 0; i < ScrolledObjectList.Count; i++)
            {
                if (go.Equals(ScrolledObjectList[i].gameObject))
                {
                    Indicator.ShowDot(i);
                    break;
                }
            }
        }
    }

    private void OnDestroy()
    {
        CenterOnChild.onCenter -= OnCenter;
    }
}
