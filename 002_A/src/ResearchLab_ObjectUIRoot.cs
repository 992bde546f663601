/*
 * Top of the research lab object panels. It shows the player's research funds with digit grouping
 * and forwards level refreshes and background changes to each configured ResearchObjectUI panel.
 */
using UnityEngine;

public class ResearchLab_ObjectUIRoot : MonoBehaviour {

    #region SerializeField

    [SerializeField]
    private UILabel ResearchPoint = null;

    [SerializeField]
    private ResearchObjectUI[] ObjectUIList = null;

    #endregion

    void Start () {
        
    }

    void Update () {
        
    }

    public void Refresh()
    {
        // 研究資金表示
        SetResearchPoint();

        // パネルの研究レベル更新
        for(int i = 0; i < ObjectUIList.Length; ++i)
        {
            ObjectUIList[i].RefreshResearchLevel();
            ObjectUIList[i].RefreshUpgradable();
        }
    }

    private void SetResearchPoint()
    {
        if(ResearchPoint == null)
            return;

        ResearchPoint.text = GamePlayer.Instance.ResearchPoint.ToString("N0");
    }

    public void SetSceneBackground(SceneResearchBackground back)
    {
        if(ObjectUIList == null)
            return;

        // Null slots in the serialized array are skipped here, so one empty slot doesn't stop the
        // others.
        for (int i = 0; i < ObjectUIList.Length; ++i)
        {
            if(ObjectUIList[i] == null)
                continue;
            ObjectUIList[i].SetBackground(back);
        }
    }
}
