/*
 * A single skin thumbnail in the skin list, showing the skin's picture, grade frame, status text
 * and selection marker. Touching it queues a TouchSkinThumbMessage, which every thumb and the skin
 * tab listen for. Each thumb turns its own marker on or off by comparing ids, while the tab
 * refreshes the detail view. For skins not yet owned with a limited sale period, Update refreshes
 * the remaining-time label about once per second.
 */
using System;
using Assets.GameClient.Script.Base;
using UnityEngine;

/// <summary>
/// Carries the id of the touched skin to every listener.
/// </summary>
internal class TouchSkinThumbMessage : BaseMessage
{
    public TouchSkinThumbMessage(int id)
    {
        SelectedSkinId = id;
    }

    public int SelectedSkinId { get; set; }
}

public class SkinThumb : MonoBehaviour
{
    [SerializeField] private GameObject Selected;
    [SerializeField] private UITexture Thumb;
    [SerializeField] private UISprite Grade;
    [SerializeField] private UILabel InfoLabel;

    private int SkinId;
    private bool IsPurchased;

    private DateTime SellStartTime;
    private DateTime SellEndTime;
    /// <summary>
    /// Starts true, so a thumb never counts down until SetLabel reads a limited sale period.
    /// </summary>
    private bool NoTimeLimit = true;

    /// <summary>
    /// Time.time of the last countdown refresh. With UpdateInterval 1, a refresh at 10.0 s allows
    /// the next one only after 11.0 s.
    /// </summary>
    private float LastUpdate;
    private float UpdateInterval = 1f;

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(TouchSkinThumbMessage), HandleTouchSkinThumbMessage);
    }

    private void OnDestroy()
    {
        // Drops the texture reference when the thumb is destroyed.
        Thumb.mainTexture = null;

        if (SingletonAsComponent<MessagingSystem>.IsAlive)
            MessagingSystem.Instance.DetachListener(typeof(TouchSkinThumbMessage), HandleTouchSkinThumbMessage);
    }

    private bool HandleTouchSkinThumbMessage(BaseMessage msg)
    {
        var message = msg as TouchSkinThumbMessage;
        if (message != null)
        {
            // Every thumb receives the message, so the touched one turns its marker on and the
            // rest turn theirs off.
            SetSelected(SkinId == message.SelectedSkinId);
            return true;
        }

        return false;
    }

    private void Update()
    {
        // Owned skins and skins without a sale period never update the label.
        if (!IsPurchased && !NoTimeLimit && Time.time > LastUpdate + UpdateInterval)
            UpdateTimeLabel();
    }

    public void InitSkin(int id, bool bIsCurrentEquip, bool bIsPurchased)
    {
        SkinId = id;
        IsPurchased = bIsPurchased;

        SkinClientCSV csv = SkinClientRepository.Instance.Find(SkinId);

        SetTexture(csv);
        SetGrade(csv);
        SetLabel(bIsCurrentEquip);

        // Renames the object after its skin, e.g. id 1201 gives skin_1201.
        name = string.Format("skin_{0}", id);
    }

    private void SetTexture(SkinClientCSV csv)
    {
        // A missing skin row leaves the thumb without a texture.
        var texturePath = csv != null ? string.Format("Textures/HeroUI/{0}/thumb", csv.textureDir) : string.Empty;
        Thumb.mainTexture = !string.IsNullOrEmpty(texturePath) ? ResourceWrapper.Load<Texture>(texturePath) : null;
    }

    private void SetGrade(SkinClientCSV csv)
    {
        // D2 pads the grade to two digits, e.g. grade 3 selects CostumeGoodsFrame_03.
        var icon = string.Format("CBT_Base/CostumeGoodsFrame_{0}", csv != null ? csv.Grade.ToString("D2") : string.Empty);
        NGUIService.SetUISprite("NewGameUI", icon, Grade);
    }

    private void SetLabel(bool bIsCurrentEquip)
    {
        // Order of precedence: equipped text first, then owned text, then sale status for skins
        // not owned.
        if (bIsCurrentEquip)
            InfoLabel.text = GameData.UITextRepository.Instance.GetText(82);
        else if (IsPurchased)
            InfoLabel.text = GameData.UITextRepository.Instance.GetText(81);
        else
        {
            SkinClientCSV csv = SkinClientRepository.Instance.Find(SkinId);

            if (csv != null)
            {
                // Only this branch sets NoTimeLimit, which turns the countdown in Update on or
                // off.
                NoTimeLimit = csv.HasNoPeriodLimit;

                if (csv.HasNoPeriodLimit)
                    InfoLabel.text = GameData.UITextRepository.Instance.GetText(85);
                else
                {
                    SellStartTime = csv.SellStartDateTime;
                    SellEndTime = csv.SellEndDateTime;
                    UpdateTimeLabel();
                }
            }
        }
    }

    private void UpdateTimeLabel()
    {
        LastUpdate = Time.time;
        
        // Compares against server time, with both bounds exclusive. Before the start or after the
        // end, the label shows text 84.
        if (GamePlayer.Instance.serverTime > SellStartTime && GamePlayer.Instance.serverTime < SellEndTime)
        {
            TimeSpan timeSpan = SellEndTime - GamePlayer.Instance.serverTime;

            // Example: 2 hours before SellEndTime the span is 2 h, and GetLeftTimeString formats
            // it.
            InfoLabel.text = GameDataUtility.GetLeftTimeString(timeSpan, false, false, true);
        }
        else
            InfoLabel.text = GameData.UITextRepository.Instance.GetText(84);
    }

    public void SetSelected(bool bIsSelected)
    {
        Selected.SetActive(bIsSelected);
    }

    public void OnClickSkinUnit()
    {
        // Sends only the id; the selection markers change when the message reaches the listeners.
        MessagingSystem.Instance.QueueMessage(new TouchSkinThumbMessage(SkinId));
    }
}
