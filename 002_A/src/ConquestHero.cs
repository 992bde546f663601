/*
 * Shows one selectable hero card in the conquest hero picker. Setting IsSelected also toggles the
 * selection mark. OnSelectSelf flips the state and reports it to the owning
 * ConquestHeroesSelector, which refuses new picks past its limit. Each card also listens for
 * CancelConquestHeroSelection and deselects itself through the same path when the message names
 * its hero.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;

public class ConquestHero : MonoBehaviour
{
    public int HeroIndex;
    private bool _IsSelected;
    /// <summary>
    /// The setter keeps SelectDisplay in step with the flag, so the mark always matches the state.
    /// </summary>
    public bool IsSelected
    {
        get
        {
            return _IsSelected;
        }
        set
        {
            _IsSelected = value;
            if (SelectDisplay)
            {
                SelectDisplay.SetActive(value);
            }
        }
    }

    [SerializeField]
    private GameObject SelectDisplay;

    [SerializeField]
    private ConquestHeroesSelector HeroSelector;

    [SerializeField]
    private HeroThumb HeroThumb;

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(CancelConquestHeroSelection), new MessageHandlerDelegate(HandleCancelConquestHeroSelection));
    }

    private void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(CancelConquestHeroSelection), new MessageHandlerDelegate(HandleCancelConquestHeroSelection));
        }
    }

    private bool HandleCancelConquestHeroSelection(BaseMessage msg)
    {
        var message = msg as CancelConquestHeroSelection;
        if (message != null)
        {
            // Only a selected card reacts, so this message can deselect a hero but never select
            // one.
            if(message.HeroIndex == HeroIndex && this.IsSelected == true)
            {
                OnSelectSelf();
            }

            return true;
        }

        return false;
    }

    public void SetHero(int heroIndex, ConquestHeroesSelector selector, bool isSelected)
    {
        HeroIndex = heroIndex;
        HeroSelector = selector;
        IsSelected = isSelected;

        if(HeroThumb)
        {
            HeroThumb.SetMyHero(heroIndex, global::HeroThumb.HeroThumbType.TeamManage, false);
        }
    }

    public void OnSelectSelf()
    {
        // Selecting is blocked once the selector's limit is reached; deselecting is not limited.
        if (IsSelected == false &&
            HeroSelector.CanAddAHero() == false)
        {
            return;
        }

        IsSelected = !IsSelected;
		
		if(HeroSelector)
		{
			HeroSelector.OnTouchHero(HeroIndex,IsSelected);
		}
    }
}
