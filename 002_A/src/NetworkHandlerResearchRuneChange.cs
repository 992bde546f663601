/*
 * Applies the reply to a research rune piece conversion between two heroes. The research info is
 * synced first, then the source hero's rune pieces and then the target hero's are written through
 * the heroes component. Finally a completion message naming the target hero is triggered. Failed
 * replies show the server error and sync server time.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

public class NetworkHandlerResearchRuneChange : BaseHandler
{
	/// <summary>
	/// Holds one hero's rune piece dictionary as sent by the server. HeroIdx picks the hero, and
	/// RunePieceList is handed unchanged to SyncHeroRunePieces.
	/// </summary>
	public class RunePieceInfo
	{
		public int HeroIdx { get; set; }
		public Dictionary<int, int> RunePieceList { get; set; }
	}

	public class Data
	{
		public A.GrowthLevelInfo ResearchInfo { get; set; }
		public RunePieceInfo SourceHeroRunePiece { get; set; }
		public RunePieceInfo TargetHeroRunePiece { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}

	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		try
		{
			JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
			jsonSettings.NullValueHandling = NullValueHandling.Ignore;

			RootObject resRootObj = JsonConvert.DeserializeObject<RootObject>(strMessage, jsonSettings);
			if (resRootObj == null)
				return false;

			if (resRootObj.IsSuccess() == true)
			{
				GamePlayer.Instance.ResearchLabComponent.Sync(resRootObj.Data.ResearchInfo);
				resRootObj.LogMessage(protocol.ToString(), true, false);

				GamePlayer.Instance.HeroesComponent.SyncHeroRunePieces(resRootObj.Data.SourceHeroRunePiece.HeroIdx, resRootObj.Data.SourceHeroRunePiece.RunePieceList);
				// Source is written before target, so if both carry the same HeroIdx the target's
				// list is the last one applied. A missing source or target object throws and ends
				// in the catch block.
				GamePlayer.Instance.HeroesComponent.SyncHeroRunePieces(resRootObj.Data.TargetHeroRunePiece.HeroIdx, resRootObj.Data.TargetHeroRunePiece.RunePieceList);

				MessagingSystem.Instance.TriggerMessage(new RunePieceConversionCompleteMessage(resRootObj.Data.TargetHeroRunePiece.HeroIdx));

			}
			else
			{
				NetworkHandler.ErrorObject errObj = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errObj.S, errObj.C);

				GamePlayer.Instance.SyncServerTime(errObj.T);
			}

			SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
			return true;

		}
		catch (Exception e)
		{
			SceneManager.Instance.ShowExceptionPopup(ToString(), e);
			SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
			return false;
		}
	}
}
