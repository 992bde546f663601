/*
 * Fills one most-used hero row from the hero's default skin record. Both thumbnails load from
 * paths built on the skin's texture directory; for a directory "X", the small one is
 * "Textures/HeroUI/X/thumb". The name also comes from the skin record, and the unit label is
 * aligned after the count.
 */
using UnityEngine;


public class StatTeamMostUsedHeroItemUI : MonoBehaviour
{
    [SerializeField] UITexture Thumb;
    [SerializeField] UITexture LargetThumb;
    [SerializeField] UILabel Name;
    [SerializeField] UILabel Count;
    [SerializeField] UILabel UnitText;

    public void Init(int heroId, int joinCount)
    {
        SkinClientCSV heroInfo = SkinClientRepository.Instance.Find(VALMEBEX.GameLogic.Data.HeroSetting.GetDefaultSkinId(heroId));
        
        // If the skin lookup fails, both textures and the name are cleared rather than left over
        // from a previous hero. Texture widgets that are unassigned are skipped.
        if(Thumb) Thumb.mainTexture = (heroInfo != null) 
            ? ResourceWrapper.Load<Texture>(string.Format("Textures/HeroUI/{0}/thumb", heroInfo.textureDir))
            : null;
        
        if(LargetThumb) LargetThumb.mainTexture = (heroInfo != null) 
            ? ResourceWrapper.Load<Texture>(string.Format("Textures/HeroUI/{0}/large_thumb", heroInfo.textureDir))
            : null;

        Name.text = (heroInfo != null) ? heroInfo.localname : string.Empty;
        Count.text = joinCount.ToString();
        UnitText.text = " " + GameData.UITextRepository.Instance.GetText(30002);

        NGUIService.AlignObjectsPositionWidth(0f, 0f, Count, UnitText);
    }

}
