using UnityEngine;
using System.Collections;

/// <summary>
/// One slot in the conquest result grid: a thumbnail plus a success/fail animation for a single
/// conquest, plus effect roots chosen by single or multi result layout.
/// </summary>
public class ConquestResultWithThumb : MonoBehaviour
{
    //성패 구분용 애니메이션
    [SerializeField] Animator Anim;
    //정복지 섬네일 붙이는 부모
    [SerializeField] GameObject ThumbPos;
    //성공 이펙트들
    [SerializeField] GameObject SingleSuccessResultEffectRoot;
    [SerializeField] GameObject MultiSuccessResultEffectRoot;
    //실패 이펙트들
    [SerializeField] GameObject SingleFailResultEffectRoot;
    [SerializeField] GameObject MultiFailResultEffectRoot;
    //섬네일 모델
    HeroThumbLarge Thumb;
    //섬네일 prefab
    string ThumbPrefPath = "Prefab/UI/Scene/SceneCommonUnit/HeroThumbLarge";
    //보여줄 정복지가 있는 데이터인지
    public bool IsEnabled { get; set; }

    bool IsSuccess { get; set; }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// 1개에 대한 결과 정보 설정
    /// </summary>
    /// <param name="data"></param>
    /// <param name="conquestId"></param>
    /// <param name="bIsSingleResult"></param>
    public void Init(A.ConquestRewardResult data, int conquestId, bool bIsSingleResult)
    {
        // A null data means this slot has nothing to show on the current page; the slot stays
        // hidden.
        IsEnabled = data != null;

        // Deactivate first so an empty slot from a previous page never stays visible.
        gameObject.SetActive(false);
        if (data != null)
        {
            //연출을 위해 본 함수 호출 시 크기 0으로 세팅
            transform.localScale = Vector3.zero;

            gameObject.SetActive(true);
            // Success is the server's "Y" flag; any other value, including lowercase, counts as
            // failure.
            Init(conquestId, data.Success.Equals("Y"));
            // Both success and fail roots are switched here; the animator picks which branch
            // plays, these only choose the single or multi variant.
            SetSuccessEffectRoots(bIsSingleResult);
            SetFaileEffectRoots(bIsSingleResult);
        }
    }

    /// <summary>
    /// 정복지 섬네일 세팅
    /// </summary>
    /// <param name="conquestId"></param>
    /// <param name="bSuccess"></param>
    void Init(int conquestId, bool bSuccess)
    {
        if (ThumbPos == null)
            return;

        //Load한 경우 섬네일 오브젝트를 attach할 Tr
        Transform thumbTr = ThumbPos.transform.childCount > 0 ? ThumbPos.transform.GetChild(0) : null;
        if (thumbTr == null)
        {
            GameObject thumbPref = ResourceWrapper.Load<GameObject>(ThumbPrefPath);
            if (thumbPref == null)
                return;

            GameObject thumbObj = NGUITools.AddChild(ThumbPos, thumbPref);
            thumbTr = thumbObj.transform;
        }

        // Thumb is cached after the first lookup, so the child found at 73 must stay the same
        // object.
        if (Thumb == null)
            Thumb = thumbTr.GetComponent<HeroThumbLarge>();

        ConquestTable conquestTable = Assets.GameClient.Script.Data.DataRepository.ConquestRepository.Instance.Find(conquestId);
        // With no table entry the thumbnail keeps whatever the previous page showed.
        if (conquestTable != null)
        {
            Thumb.Init(conquestTable.Rank, string.Empty, 0, VALMEBEX.GameLogic.Character.HeroTypes.None, conquestTable.Name, string.Empty);
            Thumb.SetPortraitTexture(conquestTable.ImagePath);
        }

        IsSuccess = bSuccess;
        // Clears any pending trigger before the new result is applied.
        Anim.ResetTrigger("Success");
        StartCoroutine(SetTrigger());
    }

    /// <summary>
    /// 애니메이션 구동 트리거 설정
    /// </summary>
    IEnumerator SetTrigger()
    {
        // Waits until the end of the frame so the animator sees the freshly reactivated object
        // before the bool is set.
        yield return new WaitForEndOfFrame();
        Anim.SetBool("Success", IsSuccess);
    }

    /// <summary>
    /// 성공 연출 이펙트세팅
    /// </summary>
    /// <param name="bIsSingleResult"></param>
    void SetSuccessEffectRoots(bool bIsSingleResult)
    {
        if (SingleSuccessResultEffectRoot)
            SingleSuccessResultEffectRoot.SetActive(bIsSingleResult);

        if (MultiSuccessResultEffectRoot)
            MultiSuccessResultEffectRoot.SetActive(!bIsSingleResult);
    }

    /// <summary>
    /// 실패 연출 이펙트 세팅
    /// </summary>
    /// <param name="bIsSingleResult"></param>
    void SetFaileEffectRoots(bool bIsSingleResult)
    {
        if (SingleFailResultEffectRoot)
            SingleFailResultEffectRoot.SetActive(bIsSingleResult);

        if (MultiFailResultEffectRoot)
            MultiFailResultEffectRoot.SetActive(!bIsSingleResult);
    }
}
