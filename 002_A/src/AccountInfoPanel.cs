/*
 * Shows the player's rank, name and account experience gauge from GamePlayer on Start and on each
 * Refresh, and skips any widget left unassigned. Clicking the panel opens the account info popup.
 */
using UnityEngine;
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Data;

public class AccountInfoPanel : MonoBehaviour {

    [SerializeField]
    private UILabel accountRank;

    [SerializeField]
    private UISlider levelGauge;

    [SerializeField]
    private UILabel accountName;

    private void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (accountRank)
        {
            accountRank.text = GamePlayer.Instance.PlayerRank.ToString();
        }

        if (accountName)
        {
            accountName.text = GamePlayer.Instance.PlayerName;
        }

        if (levelGauge)
        {
            float ratio = GamePlayer.Instance.GetAccountXPRatio();
            // A negative ratio hides the gauge instead of showing it empty. Any other value goes
            // straight to the slider, and the slider is shown again.
            if (ratio < 0)
            {
                levelGauge.gameObject.SetActive(false);
            }
            else
            {
                levelGauge.gameObject.SetActive(true);
                levelGauge.value = ratio;
            }

        }
    }

    public void OnClickPanel()
    {
        SoundEffectManager.Instance.PlayClip("sfx_ui_select", true);
        SceneManager.Instance.ShowPopup<PanelBase>(PopupType.AccountInfoPopup, popup => popup.Show(), false);
    }
}
