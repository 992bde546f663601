/*
 * Shows the popup for a played tactic card. PlayAnimation covers a single card use, and
 * PlayCounterAnimation covers a card cancelled by a counter card. Each of them stores the card
 * usage, fills the card views, and plays an animator state whose name comes from the team side and
 * the card colour. Each also plays the tactics sound and records the matching disappear state.
 * PlayEndAnimation plays that recorded state, so it only has an effect after one of the two play
 * calls. The two effect-start methods post a CardEffectStartMessage carrying whichever usage was
 * stored last.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Cards;
using VALMEBEX.GameLogic.Data;
using A;
using System.Text;

public partial class PopupTactics : MonoBehaviour
{
    [SerializeField]
    Animator PopupTacticAnimator;

    [SerializeField]
    StrategyCardUI CardUI;

    [SerializeField]
    StrategyCardUI CounterCardUI;

    /// <summary>
    /// Holds the disappear state recorded by the last play call. It stays empty until a play call
    /// runs, so PlayEndAnimation does nothing if no popup has been shown yet.
    /// </summary>
    string endAnimName = string.Empty;

    /// <summary>
    /// Holds the usage sent in CardEffectStartMessage. In counter mode this is the counter card,
    /// not the cancelled one.
    /// </summary>
    Battle.CardUsage effectCardSnapshot;

    public void PlayAnimation(Battle.CardUsage snapshot, VALMEBEX.GameLogic.Logic.TeamSide teamSide)
    {
        this.effectCardSnapshot = snapshot;

        if (this.CardUI != null)
        {
            CardUI.Init(snapshot.StrategyCardId);
            this.CardUI.gameObject.SetActive(true);
        }
        // Hides the counter panel so a panel left visible by an earlier counter popup does not
        // show during a plain card popup.
        this.CounterCardUI.gameObject.SetActive(false);
        string name = CreateAnimationName(snapshot, teamSide);
        PopupTacticAnimator.Play(name);
		SoundEffectManager.Instance.PlayClip ("sfx_tactics_use", true);
        endAnimName = CreateEndAnimationName(teamSide, false);
    }

    public void PlayCounterAnimation(Battle.CardUsage cancelled, Battle.CardUsage counter, VALMEBEX.GameLogic.Logic.TeamSide teamSide)
    {
        this.CardUI.Init(cancelled.StrategyCardId);
        this.CounterCardUI.Init(counter.StrategyCardId);
        // Stores the counter card, not the cancelled card, as the usage whose effect is announced
        // later.
        this.effectCardSnapshot = counter;
        this.CounterCardUI.gameObject.SetActive(true);
        // Builds the appear state name from the cancelled card's colour, while the counter card
        // only fills the second view.
        string name = CreateCounterAnimationName(cancelled, teamSide);
        PopupTacticAnimator.Play(name);
		SoundEffectManager.Instance.PlayClip ("sfx_tactics_use", true);
        endAnimName = CreateEndAnimationName(teamSide, true);
    }

    public void PlayEndAnimation()
    {
        if (!string.IsNullOrEmpty(endAnimName))
        {
            this.PopupTacticAnimator.Play(endAnimName);
        }
    }

    /// <summary>
    /// Example: Left and not cancelled gives "TacticsPopup_MineDisappear". Any other side with
    /// cancelled set gives "TacticsPopup_EnemyDisappear_Counter".
    /// </summary>
    string CreateEndAnimationName(VALMEBEX.GameLogic.Logic.TeamSide teamSide, bool isCancelled)
    {
        string name = "TacticsPopup_";
        name += "" + (teamSide == VALMEBEX.GameLogic.Logic.TeamSide.Left ? "Mine" : "Enemy");

        name += "Disappear";

        name += "" + (isCancelled ? "_Counter" : "");

        return name;
    }

    string CreateAnimationName(Battle.CardUsage snapshot, VALMEBEX.GameLogic.Logic.TeamSide teamSide)
    {
        var sb = new StringBuilder();
        sb.Append("TacticsPopup_");

        if (teamSide == VALMEBEX.GameLogic.Logic.TeamSide.Left)
        {
            sb.Append("MineAppear");
        }
        else
        {
            sb.Append("EnemyAppear");
        }

        // Maps Red, Blue, Green and Yellow to suffixes 1 to 4, and any other colour to 0. For
        // example, the Left side with a Blue card plays "TacticsPopup_MineAppear2".
        var card = CardDataRepository.Instance.Find(snapshot.StrategyCardId);
        int cardColorIndex = 0;
        if (card.Color == CardColor.Red)
        {
            cardColorIndex = 1;
        }
        else if (card.Color == CardColor.Blue)
        {
            cardColorIndex = 2;
        }
        else if(card.Color == CardColor.Green)
        {
            cardColorIndex = 3;
        }
        else if (card.Color == CardColor.Yellow)
        {
            cardColorIndex = 4;
        }
        sb.Append(cardColorIndex.ToString());

        return sb.ToString();
    }


    string CreateCounterAnimationName(Battle.CardUsage snapshot, VALMEBEX.GameLogic.Logic.TeamSide teamSide)
    {
        var sb = new StringBuilder();
        sb.Append("TacticsPopup_");

        if (teamSide == VALMEBEX.GameLogic.Logic.TeamSide.Left)
        {
            sb.Append("MineCounter_");
        }
        else
        {
            sb.Append("EnemyCounter_");
        }

        var card = CardDataRepository.Instance.Find(snapshot.StrategyCardId);
        int cardColorIndex = 0;
        if (card.Color == CardColor.Red)
        {
            cardColorIndex = 1;
        }
        else if (card.Color == CardColor.Blue)
        {
            cardColorIndex = 2;
        }
        else if (card.Color == CardColor.Green)
        {
            cardColorIndex = 3;
        }
        else if (card.Color == CardColor.Yellow)
        {
            cardColorIndex = 4;
        }
        // Appends both the colour's text and its index. A Red card on the right side gives
        // "TacticsPopup_EnemyCounter_", then the Red colour's text, then "1".
        sb.Append(card.Color.ToString());
        sb.Append(cardColorIndex.ToString());

        return sb.ToString();
    }
    public void MyCardEffectStart()
    {
        // Wraps the stored usage in the message with the flag set to true.
        MessagingSystem.Instance.TriggerMessage(new CardEffectStartMessage(effectCardSnapshot,true));
    }

    public void EnemyCardEffectStart()
    {
        MessagingSystem.Instance.TriggerMessage(new CardEffectStartMessage(effectCardSnapshot, true));
    }
}
