/*
 * Points every configured widget follower at the name label of the area entry that matches an area
 * id, but only when that normal area is open. SetTargetArea scans the grandchildren of this
 * transform for UnitAreaList components, and each match retargets and activates all followers.
 */
using UnityEngine;

public class AreaFollower : MonoBehaviour
{
    [SerializeField]
    private UIWidgetFollower[] Follower;

    void Start()
    {

    }

    void Update()
    {

    }

    public void SetTargetArea(int areaId)
    {
        if (!GamePlayer.Instance.PVEComponent.IsNormalAreaOpened(areaId))
            return;

        int tempChildCnt = transform.childCount;

        for (int i = 0; i < tempChildCnt; i++)
        {
            Transform RawTable = transform.GetChild(i);

            for (int j = 0; j < RawTable.childCount; j++)
            {
                UnitAreaList tempAreaList = RawTable.GetChild(j).GetComponent<UnitAreaList>();
                if (tempAreaList != null && tempAreaList.AreaId == areaId)
                {
                    SetFollowers(tempAreaList.transform.FindChild("name").GetComponent<UILabel>());
                }
            }
        }

    }

    private void SetFollowers(UIWidget widget)
    {
        for (int i = 0; i < Follower.Length; i++)
        {
            Follower[i].Target = widget;
            Follower[i].gameObject.SetActive(true);
        }
    }
}
