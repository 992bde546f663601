/*
 * Fourteen triggers numbered 0 to 13; hover, press, activate and select each have plain, True and
 * False forms.
 */
namespace AnimationOrTween
{
	public enum Trigger
	{
		OnClick = 0,
		OnHover = 1,
        OnPress = 2,
        OnHoverTrue = 3,
		OnHoverFalse = 4,
		OnPressTrue = 5,
        OnPressFalse = 6,
	    OnActivate = 7,
		OnActivateTrue = 8,
		OnActivateFalse = 9,
		OnDoubleClick = 10,
        OnSelect = 11,
        OnSelectTrue = 12,
        OnSelectFalse = 13,
    }
}
