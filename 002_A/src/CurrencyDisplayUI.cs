/*
 * Shows one currency as an icon next to a formatted amount, optionally tinting the amount with a
 * gradient chosen per currency. Init scales the whole object, sets the icon sprite and the text,
 * picks the gradient colors from SettingDict, and then lays the icon and label out side by side.
 */
using Assets.GameClient.Script.Base;
using System;
using UnityEngine;

public class CurrencyDisplayUI : MonoBehaviour
{
	[Serializable]
	public struct CurrencyLabelSetting
	{
		public CurrencyType Currency;

		public Color LabelTop;

		public Color LabelBottom;
	}

	[SerializeField]
	private UISprite CurrencyIcon;

	[SerializeField]
	private UILabel AmountLabel;

	public CurrencyDisplayUI.CurrencyLabelSetting[] SettingDict;

	public void Init(CurrencyType type, int amount, float scale = 1f)
	{
		base.transform.localScale = new Vector3(scale, scale, 1f);
		NGUIService.SetUISprite("NewGameUI", GameDataUtility.GetCurrencyIconName(type), this.CurrencyIcon, true);
		this.CurrencyIcon.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		// "N0" adds group separators and drops decimals, so 12345 becomes "12,345" under an
		// English culture.
		this.AmountLabel.text = amount.ToString("N0");
		// The gradient is switched on whenever SettingDict has entries; the loop stops at the
		// first entry for this type, and if no entry matches, the label keeps whatever gradient
		// colors it already had.
		if (this.SettingDict != null && this.SettingDict.Length > 0)
		{
			this.AmountLabel.applyGradient = true;
			int i = 0;
			while (i < this.SettingDict.Length)
			{
				if (this.SettingDict[i].Currency == type)
				{
					this.AmountLabel.gradientTop = this.SettingDict[i].LabelTop;
					this.AmountLabel.gradientBottom = this.SettingDict[i].LabelBottom;
					break;
				}
				i++;
			}
		}
		NGUIService.AlignObjectsPositionWidth(0f, 0f, new UIWidget[]
		{
			this.CurrencyIcon,
			this.AmountLabel
		});
	}
}
