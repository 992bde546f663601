/*
 * Drives the rune assembly popup for one hero and one target slot. Init resets the selection and
 * shows an empty preview. Picking a piece, either directly or through RunePieceSelectedMessage,
 * loads its cost, its result rune and the assemble button state. It can also refresh a detail view
 * listing every rune that the piece's grade and type can produce. OnClickAssemble checks a
 * per-type limit, then sends the request and hides the popup; Init and piece selection show any
 * exception's message in a confirm popup.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RuneAssemblePopup : PanelBase
{
    [SerializeField]
    RunePieceTable RunePieceTable;
    [SerializeField]
    UILabel ResultRuneName;
    [SerializeField]
    TextWithIconAligned AvailableRuneStats;

    [SerializeField]
    GameObject AvailableRuneStatsGroup;
    [SerializeField]
    GameObject RunePieceAssembleGroup;

    [SerializeField]
    RunePieceForAssemble SelectedRunePiece;
    [SerializeField]
    GameObject ResultRunePos;
    [SerializeField]
    UILabel RunePieceAssembleInfo;
    [SerializeField]
    UIWidget[] ButtonConfirmAlignObjects;
    [SerializeField]
    UIWidget[] ButtonDisableAlignObjects;
    [SerializeField]
    UILabel Cost;
    [SerializeField]
    UILabel Cost_Dis;
    [SerializeField]
    UIButton Button_Assemble;
    [SerializeField]
    TextWithIconAligned Info2;

    [SerializeField]
    UIScrollView RuneDataScrollView;
    [SerializeField]
    UIGrid RuneDataGrid;

    [SerializeField]
    GameObject RuneSlotPrefab;
    [SerializeField]
    GameObject RuneDataPrefab;

    /// <summary>
    /// Pooled detail rows: the list only grows, and rows beyond the current rune count are hidden
    /// rather than removed.
    /// </summary>
    List<RuneDataUnit> RuneDataList = new List<RuneDataUnit>();

    int currentHeroIndex = 0;
    /// <summary>
    /// Object id of the chosen rune piece, 0 when none is chosen; OnClickAssemble and the detail
    /// view look the piece up by it.
    /// </summary>
    int selectedRunePieceId = 0;
    int selectedSlotIndex = 0;

    /// <summary>
    /// Created under ResultRunePos on the first Init and reused by later ones.
    /// </summary>
    RuneSlot ResultRune;

    void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(RunePieceSelectedMessage), this.HandleRunePieceSelectedMessage);
    }

    void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(RunePieceSelectedMessage), this.HandleRunePieceSelectedMessage);
        }
    }

    bool HandleRunePieceSelectedMessage(BaseMessage msg)
    {
        // An inactive popup ignores the message and returns false; the handler stays attached
        // while the popup is hidden.
        if (this.gameObject.activeInHierarchy)
        {
            RunePieceSelectedMessage _msg = msg as RunePieceSelectedMessage;
            if (_msg != null)
            {
                this.OnClickRunePiece(_msg.runePieceType, _msg.runePieceGrade, _msg.runePieceObject);
                return true;
            }
        }
        return false;
    }

    public void Init(int heroIndex, int slotIndex)
    {
        currentHeroIndex = heroIndex;
        // Clearing the id lets the first pick after reopening pass the same-piece check in
        // OnClickRunePiece.
        selectedRunePieceId = 0;
        selectedSlotIndex = slotIndex;

        try
        {
            PlayerHero selectedHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIndex);
            HeroClientCSV heroClientData = HeroClientCSVRepository.Instance.Find(selectedHero.HeroId);
            RunePieceTable.Init(heroIndex);

            AvailableRuneStatsGroup.SetActive(false);

            RunePieceAssembleGroup.SetActive(true);
            SelectedRunePiece.InitEmpty();

            if (ResultRune == null)
            {
                GameObject item = NGUITools.AddChild(ResultRunePos, RuneSlotPrefab);
                ResultRune = item.GetComponent<RuneSlot>();
            }
            ResultRune.Init(false, 0, false);
            Info2.Init(0, 0, GameData.UITextRepository.Instance.GetText(17121), false);
            AvailableRuneStats.Init(0, 0, GameData.UITextRepository.Instance.GetText(17122), true);
            ResultRuneName.text = GameData.UITextRepository.Instance.GetText(17123);
            SetButton(0, false);
            Show();
        }
        catch (Exception e)
        {
            SceneManager.Instance.ShowConfirmPopup(this.ToString(), e.Message, null);
        }
    }

    public void OnClickRunePiece(VALMEBEX.GameLogic.Items.RuneType runePieceType, RuneGrade runePieceGrade, RunePieceForAssemble selectedObj)
    {
        try
        {
            PlayerHero selectedHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(currentHeroIndex);

            int grade = (int)runePieceGrade;
            int type = (int)runePieceType;
            int pieceCount = selectedHero.GetRunePieceCount(grade, type);

            CommonObjectTableCSV commonObjCsv = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.FindRunePiece(type, grade);
            // Clicking the piece that is already selected changes nothing.
            if (selectedRunePieceId == commonObjCsv.ObjectId)
                return;
            selectedRunePieceId = commonObjCsv.ObjectId;

            RuneCostCsv costCsv = RuneCostRepository.Instance.Find(RuneCostType.RuneAssemble, grade);
            // The piece widget gets the grade's assemble amount and whether the hero holds at
            // least that many; for example, 4 held against 5 needed gives false.
            SelectedRunePiece.Init((int)runePieceType, (int)runePieceGrade,
                costCsv.PriceAmount, pieceCount >= costCsv.PriceAmount);

            RuneCsv runeCsv = RuneRepository.Instance.GetRune(grade, type);
            ResultRuneName.text = runeCsv.Name;
            ResultRune.Init(false, runeCsv.RuneID);

            // An open detail view is rebuilt for the new piece; a closed one stays closed.
            if (AvailableRuneStatsGroup.activeInHierarchy)
                SetAvailableRuneStats();

            // The assemble button is enabled only when the hero holds the grade's full
            // assemble amount of this piece.
            SetButton(commonObjCsv.Option3, pieceCount >= costCsv.PriceAmount);
        }
        catch (Exception e)
        {
            SceneManager.Instance.ShowConfirmPopup(this.ToString(), e.Message, null);
        }
    }

    public void OnClickAssemble()
    {
        PlayerHero selectedHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(currentHeroIndex);

        CommonObjectTableCSV cotcsv = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(17, selectedRunePieceId); //각인 조각 정보
        if (cotcsv != null)
        {
            // Option1 is the piece's rune type, as SetAvailableRuneStats also reads it. Once the
            // hero holds 3 or more runes of that type, assembly is allowed only into a slot that
            // already holds a rune of that same type. Otherwise a confirm popup is shown and
            // nothing is sent.
            if (selectedHero.RuneCount((RuneType)cotcsv.Option1) >= 3)
            {
                A.RuneSlotInfo runeinfo = selectedHero.GetEquippedRuneInfo(selectedSlotIndex);

                if (runeinfo == null || runeinfo.RuneType != cotcsv.Option1)
                {
                    SceneManager.Instance.ShowConfirmPopup(10318, 3.ToString(), string.Empty);
                    return;
                }
            }
        }

        // Shows the network loading indicator, sends the request and hides this popup; nothing
        // here waits for the reply.
        SceneManager.Instance.ShowNetLoading(true, false);
        SendManager.SendRuneAssemble(currentHeroIndex, selectedRunePieceId, selectedSlotIndex);
        Hide();
    }

    /// <summary>
    /// goldCost is the piece's Option3 value when called from OnClickRunePiece, or 0 when called
    /// from Init.
    /// </summary>
    void SetButton(int goldCost, bool isRunePieceEnough)
    {
        Cost.text = goldCost.ToString();
        Cost_Dis.text = goldCost.ToString();

        // Re-aligns each button's three widgets once the cost text is set.
        NGUIService.AlignObjectsPositionWidth(0, 10, ButtonConfirmAlignObjects[0], ButtonConfirmAlignObjects[1], ButtonConfirmAlignObjects[2]);
        NGUIService.AlignObjectsPositionWidth(0, 10, ButtonDisableAlignObjects[0], ButtonDisableAlignObjects[1], ButtonDisableAlignObjects[2]);

        // Both cost labels turn red when the cost exceeds current gold. Cost 500 with 300 gold is
        // not enough; cost 0 counts as enough whenever gold is not negative.
        bool goldEnough = goldCost <= GamePlayer.Instance.CurrentGold;

        //골드가 모자라면
        if (goldEnough == false)
        {
            Cost.color = Color.red;
            Cost_Dis.color = Color.red;
        }
        else
        {
            Cost.color = Color.white;
            Cost_Dis.color = Color.gray;
        }
        
        // The button is shown only when both the gold and the pieces suffice.
        Button_Assemble.gameObject.SetActive(goldEnough && isRunePieceEnough);

        // The placement request fires only for a nonzero cost the player cannot pay, so Init's
        // zero-cost reset never triggers it.
        if(goldCost != 0 && !goldEnough) {
            TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughGoldExpose);
        }
    }

    public void OnClickShowDetailInfo()
    {
        SetAvailableRuneStats();
    }

    /// <summary>
    /// Switches to the detail view and lists every rune of the selected piece's grade and type. If
    /// no table row matches the selected piece, it returns without switching.
    /// </summary>
    void SetAvailableRuneStats()
    {
        CommonObjectTableCSV cotcsv = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(17, selectedRunePieceId);
        if (cotcsv == null)
            return;

        AvailableRuneStatsGroup.SetActive(true);
        RunePieceAssembleGroup.SetActive(false);

        int grade = cotcsv.Grade;
        int type = cotcsv.Option1;
        var runeList = RuneRepository.Instance.GetRunes(grade, type);
        var runeCount = runeList.Count();
        // The grid is hidden while rows are rebound and is repositioned once at the end.
        RuneDataGrid.gameObject.SetActive(false);

        if (RuneDataList.Count < runeCount)
        {
            int count = runeCount - RuneDataList.Count;
            for (int i = 0; i < count; ++i)
            {
                var obj = NGUITools.AddChild(RuneDataGrid.gameObject, RuneDataPrefab);
                var unit = obj.GetComponent<RuneDataUnit>();
                if (unit != null)
                    RuneDataList.Add(unit);
            }
        }

        int index = 0;
        // Restarts the shared alternating background so the first row starts without the shaded
        // background.
        RuneDataUnit.InitializeBackground();
        foreach (var rune in runeList)
        {
            RuneDataList[index++].Init(rune);
        }

        // Rows left over from an earlier, longer list are hidden.
        for (int i = index; i < RuneDataList.Count; ++i)
        {
            RuneDataList[i].gameObject.SetActive(false);
        }

        RuneDataGrid.gameObject.SetActive(true);
        RuneDataGrid.Reposition();
    }

    public void OnClickCloseDetailInfo()
    {
        AvailableRuneStatsGroup.SetActive(false);
        RunePieceAssembleGroup.SetActive(true);
    }
}
