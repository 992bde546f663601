/*
 * Runs the customer-service popup. When enabled, it hides the game-quit button for guest logins.
 * MsgClicked handles close, customer service, purchase restore and game quit by the name of the
 * clicked object. Game quit first asks for confirmation, then ConfirmGameQuit opens the
 * AccountUnregister popup.
 */
using UnityEngine;

public class SceneOptionCustomerService : PanelBase
{
	[SerializeField]
	private GameObject ButtonGameQuit;

	protected override void OnEnable()
	{
		// active is true for guests, so the quit button shows only for logins that are not guests;
		// this is set before base.OnEnable runs.
		bool active = NPAManager.Instance.loginPlatform == NPAManager.LoginPlatform.Guest;
		this.ButtonGameQuit.SetActive(!active);
		base.OnEnable();
	}

	private void ClosePopup()
	{
		base.Hide();
	}

	public void MsgClicked()
	{
		if (UICamera.currentTouch.current == null)
		{
			return;
		}
		string name = UICamera.currentTouch.current.name;
		// Names that match none of the four buttons are ignored.
		if (name != null)
		{
			if (!(name == "Button_Close"))
			{
				if (!(name == "Button_CustomerService"))
				{
					if (!(name == "Button_IAPRestore"))
					{
						if (name == "Button_GameQuit")
						{
							// The confirmation names ConfirmGameQuit as a string, so renaming that
							// method breaks this callback.
							SceneManager.Instance.ShowOkCancelPopup(26000, new EventDelegate(this, "ConfirmGameQuit"), null, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE, 0, null, false, false);
						}
					}
					else
					{
						NPAManager.Instance.RestoreBilling();
					}
				}
				else
				{
					NPAManager.Instance.ShowBanner(3);
				}
			}
			else
			{
				this.ClosePopup();
			}
		}
	}

	public void ConfirmGameQuit()
	{
		SceneManager.Instance.ShowPopup<PanelBase>(PopupType.AccountUnregister, delegate(PanelBase popup)
		{
			popup.Show();
		}, false);
	}
}
