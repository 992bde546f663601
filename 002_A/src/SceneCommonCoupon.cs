/*
 * Coupon entry panel: it clears the input on each enable, shows a hint object only while the input
 * is empty, and sends the entered code to the server on submit or OK before hiding.
 */
using UnityEngine;

public class SceneCommonCoupon : PanelBase
{
	public UILabel couponLabel;
	public GameObject inputTextLabel;
    public string Command { get; set; }

	// Use this for initialization
	private void Start()
	{
		if (couponLabel)
		{
			couponLabel.gameObject.GetComponent<UIInput>().defaultText = string.Empty;
		}
	}

	public void OnTextChanged()
	{
		// The hint object is active exactly when the input value is empty.
		inputTextLabel.SetActive(string.IsNullOrEmpty(couponLabel.GetComponent<UIInput>().value));
	}

	protected override void OnEnable()
	{
		Command = string.Empty;
		if (couponLabel)
		{
			couponLabel.text = Command;
			couponLabel.GetComponent<UIInput>().value = Command;
		}

		OnTextChanged();

        base.OnEnable();
	}

	public void OnSubmit()
	{
        if (couponLabel)
        {
            Command = couponLabel.text;
            SendManager.SendEventCoupon(Command);
        }
        Hide();
    }

	public void MsgClicked()
	{
		if (UICamera.currentTouch.current == null)
		{
			return;
		}

		string clickedObjName = UICamera.currentTouch.current.name;

        if (clickedObjName == "CancelBtn")
        {
			Hide();
        }
        else if (clickedObjName == "OkBtn")
        {
			if (couponLabel)
			{
				// The OK button reads the UIInput value, while OnSubmit reads the label text.
				Command = couponLabel.GetComponent<UIInput>().value;
				SendManager.SendEventCoupon(Command);
			}

			Hide();
        }
    }
}
