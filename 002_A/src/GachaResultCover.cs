/*
 * Sets the background texture behind a gacha result. The static entry points look up the grade of
 * either an equipment item or a common object and pass it to SetCover, which picks a high or low
 * texture. A null GameObject returns early, and a missing component or missing Cover is skipped.
 * An unknown object falls back to grade 0 and so gets the low texture.
 */
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class GachaResultCover : MonoBehaviour
{
	public static void SetGachaResultCover(GameObject go, int kind, int objectId)
	{
		// Kind 6 is looked up in the equipment item repository; every other kind goes to the
		// common object table, keyed by kind and object id.
		if (kind == 6)
		{
			GachaResultCover.SetGachaResultForEquipment(go, objectId);
		}
		else
		{
			GachaResultCover.SetGachaResultForCommomItem(go, kind, objectId);
		}
	}

	public static void SetGachaResultForEquipment(GameObject go, int objectId)
	{
		if (go == null)
		{
			return;
		}
		VALMEBEX.GameLogic.Data.ItemData itemData = ItemDataRepository.Instance.Find(objectId);
		GachaResultCover component = go.GetComponent<GachaResultCover>();
		if (component)
		{
			component.SetCover((itemData != null) ? ((int)itemData.Grade) : 0);
		}
	}

	public static void SetGachaResultForCommomItem(GameObject go, int kind, int objectId)
	{
		if (go == null)
		{
			return;
		}
		CommonObjectTableCSV commonObjectTableCSV = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(kind, objectId);
		GachaResultCover component = go.GetComponent<GachaResultCover>();
		if (component)
		{
			component.SetCover((commonObjectTableCSV != null) ? commonObjectTableCSV.Grade : 0);
		}
	}

	public void SetCover(int grade)
	{
		if (this.Cover != null)
		{
			this.Cover.mainTexture = this.GetGradeTexture(grade);
		}
	}

	public void SetCover(bool isHigh)
	{
		if (this.Cover != null)
		{
			this.Cover.mainTexture = this.GetGradeTexture(isHigh);
		}
	}

	private Texture GetGradeTexture(int grade)
	{
		// Grades above 4 count as high: grade 5 loads item_back_high, while grade 4 loads
		// item_back_low.
		return this.GetGradeTexture(grade > 4);
	}

	private Texture GetGradeTexture(bool isHigh)
	{
		if (isHigh)
		{
			return ResourceWrapper.Load<Texture>("Textures/CutsceneUI/item_back_high");
		}
		return ResourceWrapper.Load<Texture>("Textures/CutsceneUI/item_back_low");
	}

	[SerializeField]
	private UITexture Cover;
}
