/*
 * Shows one equipment slot of a preset: the item icon and, when the item sits on a hero other than
 * the current one, a disabled overlay naming that hero. SetEquipPresetIcon looks the item up in
 * the player's inventory and picks one of the two states. It then has SetItemIcon create the icon
 * child on first use and refresh it. Any exception clears the name and is logged, and the object
 * is activated either way.
 */
using UnityEngine;

public class EquipPresetIconUI : MonoBehaviour
{
	[SerializeField]
    private GameObject DisabledIcon;
    
	[SerializeField]
    private UILabel EquipedHeroName;
    
    [SerializeField]
	private GameObject ItemPref;            // item icon template.
	
	/// <summary>
	/// Created from ItemPref on the first SetItemIcon call and reused after that.
	/// </summary>
	private Transform ItemIcon;             // attached icon
	
	public void SetEquipPresetIcon(int itemIndex, int currentHeroIndex)
	{
		try
		{
			PlayerEquipItem item = GamePlayer.Instance.InvenEquipComponent.Find(itemIndex);
			
			// A hero index equal to the current hero or 0 takes the same path as a missing item:
			// no overlay and an empty name.
			if (item == null || item.EquipedHeroIndex == currentHeroIndex || item.EquipedHeroIndex == 0)
			{
				HideDisabled();
			}
			else
			{
				PlayerHero equipHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(item.EquipedHeroIndex);
				
				SkinClientCSV skincsv = SkinClientRepository.Instance.Find(VALMEBEX.GameLogic.Data.HeroSetting.GetDefaultSkinId(equipHero.HeroId));
				
				EquipedHeroName.text = GameData.UITextRepository.Instance.GetText(17412, skincsv.localname);
				
				DisabledIcon.SetActive(true);
			}
			
			// Also runs for a null item, so an icon shown for an earlier item gets hidden.
			SetItemIcon(item);
		}
		catch (System.Exception e)
		{
			EquipedHeroName.text = string.Empty;

			DebugTools.Log(e.Message);
			DebugTools.Log(e.StackTrace);
		}
		
		gameObject.SetActive(true);
	}
	
	void SetItemIcon(PlayerEquipItem item)
	{
		if (ItemIcon == null)
		{
			GameObject go = NGUITools.AddChild(gameObject, ItemPref);
			
			ItemIcon = go.transform;
	
			// The copied icon's collider is turned off so the slot icon itself does not take
			// clicks.
			ItemIcon.GetComponent<BoxCollider>().enabled = false;
		} 
	
		if (item == null)
		{
			ItemIcon.gameObject.SetActive(false);
			
			return;
		}				

		ItemIcon.gameObject.SetActive(true);
		
		NGUIService.SetCommonIcon(ItemIcon, (int)Assets.GameClient.Script.Base.ObjectKind.KIND_EQUIPMENT, item.ItemId, item.EnchantCount);
	}
	
	
	void HideDisabled()
	{
		EquipedHeroName.text = string.Empty;
		
		DisabledIcon.SetActive(false);
	}
}
