/*
 * Holds the client's mail: each Mail turns its word IDs and its JSON word options into display
 * text, fills bracketed placeholders from game tables, and turns its delete time into a
 * remaining-time label. GamePlayerPostBox keeps mails grouped by category and merges server pages
 * through AddMailList or OnReceivePostboxList, replacing any mail whose Idx is already loaded. It
 * compares each category's server head CreateDate, set by SetPostboxLastIdx, with a head time
 * saved in client string data. That comparison decides whether new-mail markers show and whether
 * the head of a category must be fetched again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using VALMEBEX.GameLogic;

public class Mail
{
	public int Idx{ get; set; }
	public long Order{ get; set; }
	public int Category{ get; set; }
	public int CreateDate{ get; set; }
	public long DeleteTime { get; set; }

	/// <summary>
	/// Both delete-time properties narrow the long DeleteTime to int before converting it;
	/// GetLeftTimeString uses the server-time form and the RaidEndTime placeholder uses the
	/// local-time form.
	/// </summary>
	public DateTime DeleteLocalDateTime{
		get { return VALMEBEX.GameLogic.Services.TimeService.UnixTimeStampToLocalTime((int)DeleteTime); }
	}

	public DateTime DeleteServerDateTime{
		get { return VALMEBEX.GameLogic.Services.TimeService.UnixTimeStampToServerTime((int)DeleteTime); }
	}
	public int SenderAccountNo{ get; set; }
	public string SenderNickname{ get; set; }
	/// <summary>
	/// A sender account number of 0 marks system mail, which shows the localized system-gift text
	/// in place of SenderNickname.
	/// </summary>
	public string GetSenderNickname()
	{
		if (SenderAccountNo == 0)
		{
			return GameData.UITextRepository.Instance.GetText((int)TextKey.MsgPigeonSystemGift);
		}
		else
		{
			return SenderNickname;
		}
	}

	public int ThumbnailHeroId{ get; set; }
	public string ProfileImageURL{ get; set; }
	public string Title{ get; set; }
	public string Comment{get; set;}
	public int TitleWordId{ get; set; }
	public int CommentWordId{ get; set; }
	public List<CommonItemObject> Attachment{ get; set; }

	string _WordOption;
	/// <summary>
	/// Setting the JSON text empties the current option list and replaces it with the parsed
	/// MailInfo entries; every placeholder lookup below reads that parsed list, so without it no
	/// bracketed option is filled.
	/// </summary>
	public string WordOption {
		get{return _WordOption;}
		set
		{
			_WordOption = value;
			WordOptionList.Clear();	//이전 옵션 리스트 초기화
			WordOptionList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MailInfo>>( WordOption );
		}
	}
	public string IsLoginOpen{ get; set; }

	List<MailInfo> WordOptionList = new List<MailInfo>();

	/// <summary>
	/// Linear search by Key where the first matching entry wins; retValue stays empty on a miss or
	/// when the parsed list is null.
	/// </summary>
	bool TryGetMailInfoValue(string optionText, out string retValue)
	{
		retValue = string.Empty;
		if (WordOptionList == null)
			return false;

		for (int i = 0; i < WordOptionList.Count; i++) 
		{
			if (WordOptionList[i].Key == optionText)
			{
				retValue = WordOptionList[i].Value;
				return true;
			}
		}

		return false;
	}

	public bool IsRaidInvite()
	{
		string dummy;
		return IsRaidInvite(out dummy);
	}

	/// <summary>
	/// A mail counts as a raid invite only when its options hold both a RaidNo and a RaidId key;
	/// raidNo receives the RaidNo value, and RaidId is not looked up when RaidNo is missing.
	/// </summary>
	public bool IsRaidInvite(out string raidNo)
	{
		raidNo = string.Empty;
		string dummy;
		return TryGetMailInfoValue("RaidNo", out raidNo) && TryGetMailInfoValue("RaidId", out dummy);
	}

	/// <summary>
	/// A non-zero TitleWordId gives localized text with placeholders filled and the white tag in
	/// front; otherwise the raw Title is returned with no replacement.
	/// </summary>
	public string GetTitleText()
	{
		if(TitleWordId!=0)
		{
			string retText = string.Empty;
			retText = ReplaceMailStrings( GameData.UITextRepository.Instance.GetText(TitleWordId));
			return retText;
		}
		else
		{
			return Title;
		}
	}

	/// <summary>
	/// Same rule as GetTitleText, using CommentWordId and Comment.
	/// </summary>
	public string GetCommentText()
	{
		if(CommentWordId!=0)
		{
			string retText = string.Empty;
			retText = ReplaceMailStrings( GameData.UITextRepository.Instance.GetText(CommentWordId) );
			return retText;
		}
		else
		{
			return Comment;
		}
	}

	/// <summary>
	/// Each "[Key]" from the options is replaced at every occurrence, with the inserted text chosen
	/// by Key; when a parse or table lookup fails the placeholder stays in the text. The fixed
	/// [SenderNick] and [Attachment] tokens are handled afterwards.
	/// </summary>
	string ReplaceMailStrings(string text)
	{
		if (string.IsNullOrEmpty(text)) return text;
		//[] 대괄호 치환코드는 FMMAIL.wordoption에 담긴 정보 활용
		if( WordOptionList!=null )
		{
			string replaceKeyword = string.Empty;
			for( int i = 0; i < WordOptionList.Count; ++i )
			{
				replaceKeyword = string.Format ("[{0}]", WordOptionList[i].Key);

				if( text.IndexOf(replaceKeyword) >= 0 )
				{
					switch(WordOptionList[i].Key)
					{
					case "LeagueGrade":
						int eLevel;
						LeagueGradeCSV upgradeCsv;
						if( int.TryParse (WordOptionList[i].Value, out eLevel) && 
							A.LeagueGradeRepository.Instance.TryGetValue(eLevel, out upgradeCsv))
						{
							text = text.Replace (replaceKeyword, upgradeCsv.league_name);
						}
						break;
					// The placeholder becomes the enemy level and the hero's local name, so level
					// 30 gives "30 " followed by the name.
					case "RaidId":
						int raidId;
						RaidEnemyTable raidEnemyData; 
						HeroClientCSV heroTable;

						if(int.TryParse(WordOptionList[i].Value, out raidId) &&
							RaidEnemyCSVRepository.Instance.TryGetValue(raidId, out raidEnemyData) &&
							HeroClientCSVRepository.Instance.TryGetValue(raidEnemyData.EnemySetting.HeroId, out heroTable)) {
							text = text.Replace(replaceKeyword, string.Format("{0} {1}",raidEnemyData.EnemySetting.Level, heroTable.localname));
						}
						break;
					// The option value only has to parse as a number; the inserted text is
					// DeleteLocalDateTime in the "U" format of the current culture, not the parsed
					// value.
					case "RaidEndTime":
						double endTime;
						if(double.TryParse(WordOptionList[i].Value, out endTime))
						text = text.Replace(replaceKeyword, DeleteLocalDateTime.ToString("U", DSLocaleManager.Instance.GetCultureInfo()));
						break;
					case "Conquest":
						int conquestId;
						ConquestTable conquest;
						
						if(int.TryParse(WordOptionList[i].Value, out conquestId) && Assets.GameClient.Script.Data.DataRepository.ConquestRepository.Instance.TryGetValue(conquestId, out conquest))
						{
							text = text.Replace(replaceKeyword, conquest.Name);
						}
						break;
					// Keys without a case insert their raw option value.
					default:
						text = text.Replace (replaceKeyword, WordOptionList[i].Value);
						break;
					}
				}
			}
		}
		//닉네임 보낸사람
		//아이템 선물  
		if(text.IndexOf("[SenderNick]") >= 0)
		{
			// Uses the stored SenderNickname field, not GetSenderNickname, so system mail gets
			// that field as it is.
			text = text.Replace("[SenderNick]", SenderNickname);
		}
		if(text.IndexOf("[Attachment]") >= 0)
		{
			// With no attachments the [Attachment] token is left in the text.
			if( Attachment != null && Attachment.Count > 0 )
			{
				int replaceWordId = 0;
				string itemName = GameDataUtility.GetItemName( Attachment[0] );
				
				//보낸사람이 null(시스템)일 경우 키 다름
				if( SenderAccountNo == 0 )
				{ 
					if( Attachment.Count > 1 )
					{ 
						replaceWordId = 50204;
					}
					else
					{ 
						replaceWordId = 50203;
					}
				} 
				else
				{
					if( Attachment.Count > 1 )
					{ 
						replaceWordId = 50202;
					}
					else
					{ 
						replaceWordId = 50201;
					}
				}


				string replaceText = GameData.UITextRepository.Instance.GetText(replaceWordId);


				// One item fills {0} with the first item's name wrapped in its colour tag and the
				// white tag; several items also fill {1} with the count, so three attachments show
				// the first item's name and 3.
				if ( Attachment.Count == 1)
				{
					replaceText = string.Format( 
						replaceText,
						string.Format( 
							"{0}{1}{2}", 
						    GameDataUtility.GetItemTextColorTag( Attachment[0].Kind, Attachment[0].ObjectId ), 
							itemName, 
							GlobalConstants.FmWhiteStringTag ));
				}
				else
				{
					replaceText = string.Format( 
						replaceText,
						string.Format( "{0}{1}{2}", GameDataUtility.GetItemTextColorTag( Attachment[0].Kind, Attachment[0].ObjectId ), itemName, GlobalConstants.FmWhiteStringTag ), 
						string.Format( "{0}{1}{2}", GlobalConstants.FmWhiteStringTag, Attachment.Count, GlobalConstants.FmWhiteStringTag ) );
				}

				text = text.Replace("[Attachment]", replaceText );
			}
		}


		// The white tag prefix is added to every text built here, so titles and comments from word
		// IDs always start with it.
		return string.Format( "{0}{1}", GlobalConstants.FmWhiteStringTag, text );
	}

	/// <summary>
	/// 만료 기간 문자열(컬러 태그 포함) 리턴
	/// </summary>
	public string GetLeftTimeString()
	{
		//유통기한 글자
		if (DeleteTime == 0)
		{
			// A DeleteTime of 0 shows label 14000 followed by text 14001 and never counts down.
			return string.Format("{0} {1}", GameData.UITextRepository.Instance.GetText(14000), GameData.UITextRepository.Instance.GetText(14001));
		}
		DateTime deleteTime = VALMEBEX.GameLogic.Services.TimeService.UnixTimeStampToServerTime((int)DeleteTime);
		TimeSpan leftTime = deleteTime - GamePlayer.Instance.serverTime;

		// At 24 hours or more it shows days and hours, so 1 day 3 hours gives 1 with text 11004
		// and 3 with text 11000; under one minute only the seconds with 11003; otherwise hours,
		// left out when 0, then minutes, so 45 minutes gives 45 with 11001.
		if (leftTime.TotalHours >= 24.0)
			return string.Format("{0} {1}", GameData.UITextRepository.Instance.GetText(14000), (string.Format("{0}{1} {2}{3}", leftTime.Days.ToString(), GameData.UITextRepository.Instance.GetText(11004), leftTime.Hours.ToString(), GameData.UITextRepository.Instance.GetText(11000))));
		else if (leftTime.TotalMinutes < 1.0)
			return string.Format("{0} {1}", GameData.UITextRepository.Instance.GetText(14000), (string.Format("{0}{1}", leftTime.Seconds.ToString(), GameData.UITextRepository.Instance.GetText(11003))));
		else
			return string.Format("{0} {1}", GameData.UITextRepository.Instance.GetText(14000), (string.Format("{0}{1}", (leftTime.Hours > 0 ? string.Format("{0}{1} ", leftTime.Hours.ToString(), GameData.UITextRepository.Instance.GetText(11000)) : string.Empty), (string.Format("{0}{1}", leftTime.Minutes.ToString(), GameData.UITextRepository.Instance.GetText(11001))))));
    }

	/// <summary>
	/// Asks the player whether the attachments can be received, passing false; on refusal it shows
	/// the error for the item reported back and returns false.
	/// </summary>
	public bool TryReceive()
	{
		CommonItemObject noItem;

		if (GamePlayer.Instance.CanReceiveItemList(Attachment, false, out noItem))
		{
			return true;
		}
		else
		{
			SceneManager.Instance.ShowCommonItemReceiveErrorMessage(noItem);
			return false;
		}
	}

	public bool IsSelectTicketIncluded()
	{
		foreach (var item in Attachment) {
			if(item.Kind == (int)Assets.GameClient.Script.Base.ObjectKind.KIND_SELECT_TICKET)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reports the kind and object ID of the first select-ticket attachment, or zeros when there is
	/// none.
	/// </summary>
	public bool IsSelectTicketIncluded(out int kind, out int objectId)
	{
		foreach (var item in Attachment) {
			if(item.Kind == (int)Assets.GameClient.Script.Base.ObjectKind.KIND_SELECT_TICKET)
			{
				kind = item.Kind;
				objectId = item.ObjectId;
				return true;
			}
		}
		kind = 0;
		objectId = 0;
		return false;
	}
}


/// <summary>
/// Server marker per category; CreateDate is the head time compared with the locally saved one.
/// </summary>
public class PostBoxLastIdx {
	public int Category{ get; set; }
	public int Idx{ get; set; }
	public int CreateDate{ get; set; }
}

public class GamePlayerPostBox
{
	/// <summary>
	/// Mails per category in arrival order; a reloaded Idx is moved to the end of its list.
	/// </summary>
	Dictionary<int, List<Mail>> cPostbox = new Dictionary<int, List<Mail>>();
	List<PostBoxLastIdx> cPostboxHeadIdx = new List<PostBoxLastIdx>();
	/// <summary>
	/// Per-category oldest marker, refreshed only for categories already present as keys.
	/// </summary>
	Dictionary<int, int> cPostboxOldest = new Dictionary<int, int>();

	/// <summary>
	/// Also drops the server head info, not only the loaded mails.
	/// </summary>
	public void Clear()
    {
        cPostbox.Clear();
        cPostboxHeadIdx.Clear();
        cPostboxOldest.Clear();
    }

    /// <summary>
    /// The head list is replaced by a copy. If any entry has a non-zero CreateDate it returns there
    /// and saved times stay as they are; only when every CreateDate is zero are those values saved
    /// locally and the new-mail icon refresh message sent. A null argument leaves the head list
    /// empty.
    /// </summary>
    public void SetPostboxLastIdx(IList<PostBoxLastIdx> postboxIdx)
    {
        cPostboxHeadIdx.Clear();
		if (postboxIdx != null)
		{
			cPostboxHeadIdx = postboxIdx.ToList();
			//서버 11.22호 이전 응답 호환 때문에 시도 실패시 기존 방식 유지
			for (int i = 0; i < cPostboxHeadIdx.Count; ++i)
			{
				if (cPostboxHeadIdx[i].CreateDate != 0)
				{ 
					//시간 응답이 있는경우(정상 케이스(11.22호 이후)) 여기서 종료
					return;
				}
			}
			//시간 응답이 없는 경우(비정상 케이스(11.22호 이전))
			for (int i = 0; i < cPostboxHeadIdx.Count; ++i)
			{
				SetLocalPostboxHeadTime(cPostboxHeadIdx[i].Category, cPostboxHeadIdx[i].CreateDate);
			}

			MessagingSystem.Instance.TriggerMessage(new RefreshNewMailIconMessage());
		}
    }

	/// <summary>
	/// First entry for the category wins; 0 when the server sent none.
	/// </summary>
	public int GetPostboxLastTime(int category)
	{
		for (int i = 0; i < cPostboxHeadIdx.Count; ++i)
		{
			if (cPostboxHeadIdx[i].Category == category)
				return cPostboxHeadIdx[i].CreateDate;
		}
		return 0;
	}

	/// <summary>
	/// Saved head time is stored under "postboxidx_" plus the category; a blank value reads as 0.
	/// </summary>
	public int GetLocalPostboxHeadTime(int category)
	{
		string value = GamePlayer.Instance.GetClientStringData("postboxidx_" + category.ToString());
		if (string.IsNullOrEmpty(value.Trim()))
			return 0;
		return int.Parse(value);
    }

    public void SetLocalPostboxHeadTime(int category, int time)
    {
		GamePlayer.Instance.SetClientStringData("postboxidx_" + category.ToString(), time.ToString(), true);
    }

	/// <summary>
	/// New mail shows when the server head time is later than the saved one, e.g. 500 against 400
	/// gives true; a category with no server entry gives false.
	/// </summary>
	public bool ShowNewMail(int category)
	{
		for (int i = 0; i < cPostboxHeadIdx.Count; ++i)
		{
			if (cPostboxHeadIdx[i].Category == category)
			{
				return cPostboxHeadIdx[i].CreateDate > GetLocalPostboxHeadTime(category);
			}
		}
		return false;
	}

	public bool ShowNewMail()
	{
		for (int i = 0; i < cPostboxHeadIdx.Count; ++i)
		{
			if (ShowNewMail(cPostboxHeadIdx[i].Category))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Idx of the mail added last, which AddMailList keeps at the end, or 0 for an empty or unknown
	/// category.
	/// </summary>
	public int GetLoadedPostboxTailIdx(int category)
	{
		if (cPostbox.ContainsKey(category) && cPostbox[category].Count > 0)
			return cPostbox[category].ElementAt(cPostbox[category].Count - 1).Idx;
		return 0;
	}

	public int GetLoadedPostboxHeadTime(int category)
	{
		if (cPostbox.ContainsKey(category) && cPostbox[category].Count > 0)
			return cPostbox[category].Max(item => item.CreateDate);
		return 0;
	}

	/// <summary>
	/// Returns the stored list itself, so changes by the caller alter the post box; null for an
	/// unknown category.
	/// </summary>
	public List<Mail> GetMailList(int category)
    {
        if (cPostbox.ContainsKey(category))
            return cPostbox[category];
        return null;
    }

	public int GetMailListCount(int category)
	{
		if (cPostbox.ContainsKey(category))
			return cPostbox[category].Count();
		return 0;
	}

	public Mail GetMail(int category, int idx)
    {
        if (cPostbox.ContainsKey(category))
            return cPostbox[category].Find(x => x.Idx == idx);
        return null;
    }

    /// <summary>
    /// Categories are searched in dictionary order and the first one holding the Idx wins.
    /// </summary>
    public Mail GetMail(int idx)
    {
        foreach (var item in cPostbox.Values)
        {
            if (item.Find(x => x.Idx == idx) != null)
                return item.Find(x => x.Idx == idx);
        }
        return null;
    }

    //받을때 반드시 호출해야함.
    public void RemoveMail(int Idx)
    {
        // Every category is scanned; where the Idx is absent Find yields null and Remove leaves
        // the list unchanged.
        foreach (var item in cPostbox.Values)
        {
            item.Remove(item.Find(x => x.Idx == Idx));
        }
    }

    public void RemoveMails(List<int> Idxs)
    {
        foreach (var item in cPostbox.Values)
            foreach (var idx in Idxs)
                item.Remove(item.Find(x => x.Idx == idx));
    }

    /// <summary>
    /// Keeps the category key, so GetMailList then returns an empty list rather than null.
    /// </summary>
    public void ClearMailCategory(int category)
    {
        if (cPostbox.ContainsKey(category))
        {
            cPostbox[category].Clear();
        }
    }

	/// <summary>
	/// With clearAll the server head info and oldest markers are cleared too. A mail whose Idx is
	/// already in its category is removed first, so the new copy replaces it at the end; duplicates
	/// within one call leave the last one.
	/// </summary>
	public void AddMailList(List<Mail> list, bool clearAll)
	{
		if (clearAll)
			Clear();

		if ( list == null)
			return;

        for (int i = 0; i < list.Count; i++)
        {
            if (!cPostbox.ContainsKey(list[i].Category))
                cPostbox.Add(list[i].Category, new List<Mail>());

            if (cPostbox[list[i].Category].Find(x => x.Idx == list[i].Idx) != null)
                cPostbox[list[i].Category].Remove(cPostbox[list[i].Category].Find(x => x.Idx == list[i].Idx));

            cPostbox[list[i].Category].Add(list[i]);
        }
	}

    /// <summary>
    /// The saved head time only moves forward: saved 400 with time 350 stays 400.
    /// </summary>
    void UpdateLocalPostboxHeadIdx(int category, int time)
    {
		if (GetLocalPostboxHeadTime(category) < time)
		{
            SetLocalPostboxHeadTime(category, time);
		}
    }

	void UpdateOldest()
    {
        for (int i = 0; i < cPostboxOldest.Keys.Count; i++)
        {
			UpdateOldest(cPostboxOldest.Keys.ElementAt(i));
        }
    }

    /// <summary>
    /// Records the loaded tail Idx, or the server head time when nothing is loaded for the
    /// category.
    /// </summary>
    void UpdateOldest(int category)
    {
		if (cPostboxOldest.ContainsKey(category))
            cPostboxOldest[category] = GetLoadedPostboxTailIdx(category) == 0 ? GetPostboxLastTime(category) : GetLoadedPostboxTailIdx(category);
	}

    /// <summary>
    /// A tail Idx of 0 or 1 never needs more; otherwise more is needed when the category has no
    /// marker or its marker differs from the current tail.
    /// </summary>
    public bool IsTailNeeded(int category)
	{
		if (GetLoadedPostboxTailIdx(category) > 1 )
		{
			if (cPostboxOldest.ContainsKey(category))
				return cPostboxOldest[category] != GetLoadedPostboxTailIdx(category);
            return true;
        }
        return false;
    }

	/// <summary>
	/// The head must be reloaded when new mail shows or the server head time differs from the
	/// newest loaded CreateDate.
	/// </summary>
	public bool IsHeadNeeded(int category)
	{
		if (ShowNewMail(category))
		{
			return true;
		}
		return GetPostboxLastTime(category) != GetLoadedPostboxHeadTime(category);
	}

    /// <summary>
    /// A non-null page is merged without clearing, and its first mail's CreateDate advances the
    /// saved head time of that mail's category; an empty page changes nothing; null refreshes the
    /// oldest markers.
    /// </summary>
    public void OnReceivePostboxList(List<Mail> list)
    {
		if (list != null)
		{
			AddMailList(list, false);
			if (list.Count > 0)
				UpdateLocalPostboxHeadIdx(list[0].Category, list[0].CreateDate);
		}
        else
        {
            UpdateOldest();
        }
    }

	/// <summary>
	/// IsLoginOpen must be exactly "Y"; categories are checked in dictionary order.
	/// </summary>
	public bool IsLoginOpenExist()
	{
		for (int i = 0; i < cPostbox.Keys.Count; i++)
		{
			if(cPostbox[cPostbox.Keys.ElementAt(i)].Find(x=>x.IsLoginOpen == "Y")!=null)
			{
				return true;
			}
		}

		return false;
	}

	public Mail GetFirstLoginOpen()
	{
		for (int i = 0; i < cPostbox.Keys.Count; i++)
		{
			if(cPostbox[cPostbox.Keys.ElementAt(i)].Find(x=>x.IsLoginOpen == "Y")!=null)
			{
				return cPostbox[cPostbox.Keys.ElementAt(i)].Find(x=>x.IsLoginOpen == "Y");
			}
		}
		return null;
	}
}
