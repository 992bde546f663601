/*
 * Fills one row of the gacha rate table for a single grade: the grade label, the star count, the
 * single and multi draw rates, and their emphasis styling. Setting bOnTodayLegend switches both
 * rate columns to the TodayLegend values. It also switches the styling to the today colours and
 * backgrounds.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Data;

public class UnitGachaRatio : MonoBehaviour
{
	[SerializeField]
	private UILabel GradeLabel;

	[SerializeField]
	private UIGrid GradeGrid;
	
	[SerializeField]
	private UILabel GachaRatio_Single;

	[SerializeField]
	private GameObject Today_Single_Bg;
	
	[SerializeField]
	private UILabel GachaRatio_Multi;

	[SerializeField]
	private GameObject Normal_Multi_Bg;

	[SerializeField]
	private GameObject Today_Multi_Bg;

	[SerializeField]
	private Color NormalColor;

	[SerializeField]
	private Color NormalEmphasizedColor;

	[SerializeField]
	private Color NormalBorderColor;

	[SerializeField]
	private Color TodayEmphasizedColor_Top;

	[SerializeField]
	private Color TodayEmphasizedColor_Bottom;

	[SerializeField]
	private Color TodayEmphasizedBorderColor;

    private Vector2 NormalBorderSize = new Vector2(1, 1);
    private Vector2 TodayEmphasizedBorderSize = new Vector2(2, 2);
    
    public void Init(GachaRatioCSV csv, bool bOnTodayLegend)
    {
		if (csv == null)	return;

        GradeLabel.text = GameData.UITextRepository.Instance.GetText(22213, csv.Grade.ToString());
        // GradeColor is indexed from zero, so Grade must be at least 1 and within the array.
        GradeLabel.color = GlobalConstants.GradeColor[csv.Grade-1];

		float RatioSingle = ( bOnTodayLegend ) ? csv.TodayLegend_1 : csv.CashGacha_1;
		float RatioMulti = ( bOnTodayLegend ) ? csv.TodayLegend_11 : csv.CashGacha_11;
		
		// Table rates are percentages. Dividing by 100 before the P1 format, which multiplies back
		// by 100, shows one decimal: 2.5 gives about 2.5%.
		GachaRatio_Single.text = (RatioSingle/100).ToString("P1");
		// The single column is emphasised only for grades above 4 when the today legend is on.
		GachaRatio_Single.gradientTop = ( csv.Grade > 4 && bOnTodayLegend ) ? TodayEmphasizedColor_Top : NormalColor;
		GachaRatio_Single.gradientBottom = ( csv.Grade > 4 && bOnTodayLegend ) ? TodayEmphasizedColor_Bottom : NormalColor;
		GachaRatio_Single.effectColor = ( csv.Grade > 4 && bOnTodayLegend ) ? TodayEmphasizedBorderColor : NormalBorderColor;
        GachaRatio_Single.effectDistance = (csv.Grade > 4 && bOnTodayLegend) ? TodayEmphasizedBorderSize : NormalBorderSize;
		
		GachaRatio_Multi.text = (RatioMulti/100).ToString("P1");
		// The multi column uses the today colours for every grade when the today legend is on.
		// Otherwise it uses a separate emphasis colour only above grade 4 and keeps the normal
		// border.
		GachaRatio_Multi.gradientTop = ( bOnTodayLegend ) ? TodayEmphasizedColor_Top : ( csv.Grade > 4 ) ? NormalEmphasizedColor : NormalColor;
		GachaRatio_Multi.gradientBottom = ( bOnTodayLegend ) ? TodayEmphasizedColor_Bottom : ( csv.Grade > 4 ) ? NormalEmphasizedColor : NormalColor;
		GachaRatio_Multi.effectColor = ( bOnTodayLegend ) ? TodayEmphasizedBorderColor : NormalBorderColor;
        GachaRatio_Multi.effectDistance = (bOnTodayLegend) ? TodayEmphasizedBorderSize : NormalBorderSize;
		
		Today_Single_Bg.SetActive( bOnTodayLegend );
		Normal_Multi_Bg.SetActive(!bOnTodayLegend && csv.Grade > 4);
		Today_Multi_Bg.SetActive( bOnTodayLegend );
		
		int ChildCount = GradeGrid.transform.childCount;
		for( int i = 0; i < ChildCount; i++ )
		{
			Transform Star = GradeGrid.transform.GetChild(i);
			
			// Example: grade 3 with five star children shows the first three.
			Star.gameObject.SetActive(i < csv.Grade);
		}
		GradeGrid.Reposition();	
    }
}
