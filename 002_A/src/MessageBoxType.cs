/// <summary>
/// Message box button layouts: a confirm button only, or OK and Cancel.
/// </summary>
public enum MessageBoxType
{
	eType_ConfirmOnly,
	eType_OkCancel
}
