/*
 * ProfileThumb shows a player portrait either as a picture loaded from a URL (urlThumb) or as a
 * hero, skin or NPC texture (heroThumb), switching alpha so only one is visible. It listens on the
 * messaging system for ProfileThumbMessage, which is handled as the URL picture being ready, and
 * for ProfileHeroThumbMessage, which switches to a hero skin. Both handlers act only when the
 * message's account equals the stored accountId, so a setter must record the account before such
 * messages matter. SetMyThumb chooses the local player's main hero skin, falls back to the base
 * hero and asks the server for the skin list, or uses the profile URL when no main hero is set.
 */
using System;
using UnityEngine;

class ProfileThumbMessage : BaseMessage
{
  public ProfileThumbMessage(int id)
  {
      AccountId = id;
  }

  public int AccountId { get; set; }
}

class ProfileHeroThumbMessage : BaseMessage
{
  public ProfileHeroThumbMessage(int accountId, int idx, int skinIdx)
  {
    AccountId = accountId;
    HeroIndex = idx;
    SkinIndex = skinIdx;
  }

  public int AccountId { get; set; }
  public int HeroIndex { get; set; }
  public int SkinIndex { get; set; }
}


public class ProfileThumb : MonoBehaviour
{
  /// <summary>
  /// A thumbnail hero id of Custom (no hero chosen) means the profile shows the player's own picture URL.
  /// </summary>
  public enum ThumbnailType
  {
    Custom = 0,
  }

  [SerializeField]
  private GameObject Frame;

  [SerializeField]
  private UITexture urlThumb;

  [SerializeField]
  private UITexture heroThumb;

  [SerializeField]
  private UISprite selected;

  /// <summary>
  /// Filter for both message handlers; it stays 0 until SetAccountId, SetUrlThumb,
  /// SetHeroThumb(account, ...) or SetMyThumb assigns it.
  /// </summary>
  private int accountId = 0;
  /// <summary>
  /// Once true, hero-thumb messages for this account are skipped, so a URL picture chosen through
  /// SetUrlThumb is not replaced by a hero skin.
  /// </summary>
  private bool IgnoreProfileMessage = false;

  void Awake()
  {
    MessagingSystem.Instance.AttachListener(typeof(ProfileThumbMessage), new MessageHandlerDelegate(HandleProfileThumbMessage));
    MessagingSystem.Instance.AttachListener(typeof(ProfileHeroThumbMessage), new MessageHandlerDelegate(HandleProfileHeroThumbMessage));
  }

  void OnDestroy()
  {
    // Detaching is skipped once the messaging singleton is no longer alive.
    if (SingletonAsComponent<MessagingSystem>.IsAlive)
    {
      MessagingSystem.Instance.DetachListener(typeof(ProfileThumbMessage), new MessageHandlerDelegate(HandleProfileThumbMessage));
      MessagingSystem.Instance.DetachListener(typeof(ProfileHeroThumbMessage), new MessageHandlerDelegate(HandleProfileHeroThumbMessage));
    }
  }

  private bool HandleProfileThumbMessage(BaseMessage msg)
  {
    var message = msg as ProfileThumbMessage;
    if (message != null)
    {
      if (message.AccountId == accountId)
      {
        OnProfileImageLoaded(message.AccountId);
      }
    }

    return true;
  }

  private bool HandleProfileHeroThumbMessage(BaseMessage msg)
  {
    var message = msg as ProfileHeroThumbMessage;
    if (message != null)
    {
      if (message.AccountId == accountId && !IgnoreProfileMessage)
      {
        PlayerHero playerhero;
        if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(message.HeroIndex, out playerhero))
        {
          // Skin index 0 means the base hero, so the hero id is passed; SetHeroThumb(int) accepts
          // it because an unmatched skin id is retried as a hero id.
          if (message.SkinIndex == 0)
          {
            SetHeroThumb(playerhero.HeroId);
          }
          else
          {
            SetHeroThumb(playerhero.GetSkinIdBySkinIdx(message.SkinIndex));
          }
        }
      }
    }
    return true;
  }

  public void SetAccountId(int account)
  {
    accountId = account;
  }
  
  public void SetUrlThumb(int account, string strURL, bool grayScaled = false, bool bIgnoreProfileMessage = false)
  {
    accountId = account;
    // accountId must be set first because LoadImage is keyed by it; IgnoreProfileMessage is
    // assigned even when the URL check returns early.
    SetUrlThumb(strURL, grayScaled);
    IgnoreProfileMessage = bIgnoreProfileMessage;
  }

  private void SetUrlThumb(string strURL, bool grayScaled = false)
  {
    if (heroThumb == null || urlThumb == null)
      return;

    // A malformed URL leaves the current visuals unchanged and requests nothing.
    bool result = Uri.IsWellFormedUriString(strURL, UriKind.RelativeOrAbsolute);
    if(!result)
      return;

    // urlThumb is not made visible here; OnProfileImageLoaded does that when a matching
    // ProfileThumbMessage arrives.
    ProfileImageManager.Instance.LoadImage(accountId, strURL);
    SetPortraitShader(urlThumb, grayScaled);
  }

  public void SetMyThumb()
  {
    accountId = GamePlayer.Instance.AccountId;

    // A main hero index of 0 means no hero is chosen, so the profile URL is used instead.
    if (GamePlayer.Instance.MainHeroIdx != 0)
    {
      PlayerHero MainHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(GamePlayer.Instance.MainHeroIdx);
      if (MainHero != null)
      {
        if (GamePlayer.Instance.MainHeroSkinIdx != 0)
        {
          int heroSkinId = MainHero.GetSkinIdBySkinIdx(GamePlayer.Instance.MainHeroSkinIdx);
          // A skin id of 0 means the skin is not known yet: the base hero is shown, the listener
          // is attached before the request is sent, and the reply re-runs SetMyThumb.
          if (heroSkinId != 0)
          {
            SetHeroThumb(MainHero.GetSkinIdBySkinIdx(GamePlayer.Instance.MainHeroSkinIdx));
          }
          else
          {
            SetHeroThumb(MainHero.HeroId);
            MessagingSystem.Instance.AttachListener(typeof(RefreshSkinListMessage), new MessageHandlerDelegate(HandleRefreshSkinListMessage));
            SendManager.SendSkinList(MainHero.HeroIndex);
          }
        }
        else
        {
          SetHeroThumb(MainHero.HeroId);
        }
      }
    }
    else
    {
      SetUrlThumb(GamePlayer.Instance.ProfileImageURL);
    }
  }

  private bool HandleRefreshSkinListMessage(BaseMessage msg)
  {
    // Re-runs the whole choice and then detaches, so the listener fires once per request; if the
    // skin is still unknown, SetMyThumb attaches and requests again.
    SetMyThumb();

    if (SingletonAsComponent<MessagingSystem>.IsAlive)
    {
      MessagingSystem.Instance.DetachListener(typeof(RefreshSkinListMessage), new MessageHandlerDelegate(HandleRefreshSkinListMessage));
    }

    return true;
  }

  public void SetHeroThumb(int account, int heroId, bool grayScaled = false)
  {
    accountId = account;
    SetHeroThumb(heroId, grayScaled);
  }

  public void SetHeroThumb(int skinId, bool grayScaled = false)
  {
    // Ids of 0 or below leave the thumbnail unchanged.
    if (skinId > 0)
    {
      SkinClientCSV csv = SkinClientRepository.Instance.Find(skinId);
      if (csv == null)
      {
        // With no skin row for the id, it is treated as a hero id and that hero's default skin is
        // used.
        csv = SkinClientRepository.Instance.FindDefaultByHeroId(skinId);
      }
      SetHeroThumb((csv == null) ? string.Empty : csv.textureDir, grayScaled);
      if (Frame != null) Frame.SetActive(true);
    }
  }

  public void SetNPCThumb(int npcId, bool grayScaled = false)
  {
    if (heroThumb == null || urlThumb == null)
      return;

    // For example, npcId 12 gives "Textures/EtcUI/npc12_thumb".
    string prefix = string.Format("Textures/EtcUI/npc{0}_thumb", npcId);	
    urlThumb.alpha = 0.0f;
    heroThumb.alpha = 1.0f;
    heroThumb.mainTexture = ResourceWrapper.Load(prefix, typeof(Texture)) as Texture;
    SetPortraitShader(heroThumb, grayScaled);
  }

  public void SetHeroThumb(string res_dir, bool grayScaled = false)
  {
    if (heroThumb == null || urlThumb == null)
      return;

    urlThumb.alpha = 0.0f;
    heroThumb.alpha = 1.0f;

    // A null or empty directory clears the texture and hides the frame.
    if (string.IsNullOrEmpty(res_dir))
    {
      heroThumb.mainTexture = null;
      if (Frame != null) Frame.SetActive(false);
    }
    else
    { 
      // For example, res_dir "abc" gives "Textures/HeroUI/abc/thumb".
      System.Text.StringBuilder buffer = new System.Text.StringBuilder("Textures/HeroUI/");
      buffer.Append(res_dir);
      buffer.AppendFormat("/thumb");

      heroThumb.mainTexture = ResourceWrapper.Load(buffer.ToString(), typeof(Texture)) as Texture;
      if (Frame != null) Frame.SetActive(true);
      SetPortraitShader(heroThumb, grayScaled);
    }
  }

  public void SetSelected(bool bSelected)
  {
    if(selected != null)
      selected.alpha = bSelected ? 1.0f : 0.0f;
  }

  public void OnProfileImageLoaded(int account)
  {
    // Visibility flips to the URL picture whatever the account; only the DrawUITexture account id
    // depends on the match.
    urlThumb.alpha = 1.0f;
    heroThumb.alpha = 0.0f;
    if (account == accountId)
    {
      urlThumb.GetComponent<DrawUITexture>().idAccount = account;
    }
  }

  public void SetProfileImage(LeagueTeamInfo teamInfo)
  {
    if (teamInfo == null)
      return;

    // With no URL, the team's thumbnailHeroId goes through the skin lookup, and accountId is left
    // as it was.
    if (string.IsNullOrEmpty(teamInfo.strProfileImageURL))
      SetHeroThumb(teamInfo.thumbnailHeroId);
    else
      SetUrlThumb(teamInfo.idAccount, teamInfo.strProfileImageURL);
  }

  public void SetPortraitShader(UITexture Portrait, bool grayScaled)
  {
    if (Portrait != null)
    {
      // Grayscale selects HeroThumb.DeadShader; otherwise HeroThumb.NormalShader is used.
      Portrait.shader = Shader.Find(grayScaled ? HeroThumb.DeadShader : HeroThumb.NormalShader);
    }
  }
}
