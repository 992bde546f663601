/*
 * Runs the asset bundle patch as a task driven by coroutines and the shared patchState field. It
 * downloads the platform's patch description, reconciles the saved patch history against it, and
 * asks the player to confirm before any download. It then fetches or loads from cache each bundle,
 * with the cartoon texture bundle first. The task succeeds once the patch popup is closed, or at
 * once when nothing needed updating. Patch history is saved on pause, on quit and when patching
 * ends, and entries marked for deletion are dropped at each save.
 */
#define LOCAL_MODE
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


using Assets.GameClient.Script;
using Assets.GameClient.Script.Data;


internal class PatchFileDownloadTask : AbstractTask
{
	/// <summary>
	/// Asset id of the bundle that the sort comparer puts first and that UpdatePatch handles before
	/// any other entry.
	/// </summary>
	private const string cartoonId = "Textures/Cartoon";
	/// <summary>
	/// Shared progress flag: the StartPatchProcess coroutine waits on it, and the description
	/// download, the confirm callback, the popup-closed handler and the download code all set it.
	/// </summary>
	private PatchState patchState = PatchState.None;
	private string patchURL;

	private static Predicate<PatchHistory.Entry> m_predicateHEntryToDelete = (PatchHistory.Entry e) =>
	{
		return e.state == PatchHistory.State.Delete;
	};

	/// <summary>
	/// Despite its name, this matches the cartoon entry by asset id, not by Latest state.
	/// </summary>
	private static Predicate<PatchHistory.Entry> m_predicateHEntryLatest = (PatchHistory.Entry e) =>
	{
		return e.assetId == cartoonId;
	};

	/// <summary>
	/// Sort order: the cartoon entry comes first, then entries not in Update state sorted by
	/// filename, then Update entries sorted by ascending filesize. For example, A (Latest, "b"), B
	/// (Update, 10 bytes) and C (Update, 5 bytes) sort as A, C, B.
	/// </summary>
	private static Func<PatchHistory.Entry, PatchHistory.Entry, int> m_funcHEntryCompare = (PatchHistory.Entry x, PatchHistory.Entry y) =>
	{
		if (x.assetId.Equals(cartoonId))
		{
			if (y.assetId.Contains("atlases")) DebugTools.Log("atlas!");
			return -1;
		}
		if (y.assetId.Equals(cartoonId))
		{
			if (x.assetId.Contains("atlases")) DebugTools.Log("atlas!!");
			return 1;
		}
		if (x.state == PatchHistory.State.Update && y.state == PatchHistory.State.Update)
		{
			return x.filesize.CompareTo(y.filesize);
		}
		if (x.state == PatchHistory.State.Update) return 1;
		if (y.state == PatchHistory.State.Update) return -1;
		// 날짜 대신 이름으로 정렬.
		return x.filename.CompareTo(y.filename);
	};

	// 패치 설명에 없는 이력 항목은 삭제 대상으로 표시한다.
	private static Action<PatchHistory.Entry> m_actionHEntryClean = (PatchHistory.Entry e) =>
	{
		if (!PatchDescription.Instance.entries.Exists((PatchDescription.Entry pe) => { return e.assetId == pe.assetId; }))
		{
			e.state = PatchHistory.State.Delete;
		}
	};

	// Script warms up.
	private void Awake()
	{
		// Listener stays attached for the component's lifetime and is detached in OnDestroy, so
		// the handler never outlives the object.
		MessagingSystem.Instance.AttachListener(typeof(PatchPopupClosedMessage), HandlePatchPopupClosedMessage);
	}

	private void OnDestroy()
	{
		MessagingSystem.Instance.DetachListener(typeof(PatchPopupClosedMessage), HandlePatchPopupClosedMessage);
	}

	private void OnApplicationPause(bool paused)
	{
		// Only the transition into pause saves; resuming does nothing.
		if (paused)
		{
			SavePatchHistory();
		}
	}

	private void OnApplicationQuit()
	{
		SavePatchHistory();
	}

	// Save patch history and complete the patch when the patch popup is closed.
	private bool HandlePatchPopupClosedMessage(BaseMessage msg)
	{
		PatchPopupClosedMessage message = msg as PatchPopupClosedMessage;
		if (message != null)
		{
			DebugTools.Log("Patch Success");
			// When bundles were downloaded, the popup closing sets PatchComplete, so UpdatePatch
			// finishing by itself does not end the task.
			SavePatchHistory();
			patchState = PatchState.PatchComplete;
			return true;
		}
		return false;
	}

	public override void Execute()
	{
		StartCoroutine(StartPatchProcess());
	}

	/// <summary>
	/// Start patch work flow handling.
	/// </summary>
	/// <returns></returns>
	private IEnumerator StartPatchProcess()
	{
		// Caching limit set here before the space checks below read
		// Caching.maximumAvailableDiskSpace.
		State = TaskState.Started;
		Caching.maximumAvailableDiskSpace = 1024 * 1024 * 1024; // hardcoded 1GB
		DebugTools.Log("Maximum Available Disk Space " + Caching.maximumAvailableDiskSpace);
		DebugTools.Log("Space Free " + Caching.spaceFree);
		DebugTools.Log("Space Occupied " + Caching.spaceOccupied);
		DebugTools.Log("============================");

		yield return StartCoroutine(UpdatePatchDescription());
		// UpdatePatchDescription sets one of these two states on every path, so this wait does not
		// block past its end.
		yield return new WaitUntil(() =>
			patchState == PatchState.DownloadDescriptionSuccess ||
			patchState == PatchState.DownloadDescriptionFailed);
		if (patchState == PatchState.DownloadDescriptionFailed)
		{
			State = TaskState.Failed;
			yield break;
		}

		// Update path: the task stays here until ProceedToDownloadPatch sets ProceedPatch. Without
		// that call the wait below never ends.
		if (PatchHistory.Instance.HasUpdates())
		{
			// Proceeds only when free plus occupied cache space is at least the 1 GB limit minus 1
			// MB. The prompt shows the update size as whole MB plus one, so 5,500,000 bytes shows
			// as 5 + 1 = 6.
			if (Caching.spaceFree + Caching.spaceOccupied >= Caching.maximumAvailableDiskSpace - (1024 * 1024))
			{
				long totalBytes = PatchHistory.Instance.GetUpdateTotalBytes();
				SceneManager.Instance.ShowConfirmPopup(GameData.UITextRepository.Instance.GetText((int)TextKey.CLIENT_UPDATE_QUESTION_TITLE), string.Format(GameData.UITextRepository.Instance.GetText((int)TextKey.CLIENT_UPDATE_VERIFICATION_QUESTION), (totalBytes / (1024 * 1024)) + 1), new EventDelegate(ProceedToDownloadPatch), string.Empty);
			}
			else
			{
				// Shows the shortfall as whole MB plus one, so 1000 MB available against 1024 MB
				// shows 25, and confirming quits the application.
				SceneManager.Instance.ShowConfirmPopup(GameData.UITextRepository.Instance.GetText((int)TextKey.CLIENT_UPDATE_ERROR_TITLE), string.Format(GameData.UITextRepository.Instance.GetText((int)TextKey.CLIENT_UPDATE_ERROR_MSG), ((Caching.maximumAvailableDiskSpace - (Caching.spaceFree + Caching.spaceOccupied)) / (1024 * 1024)) + 1), new EventDelegate(Application.Quit), string.Empty);
			}
		}
		else
		{
			patchState = PatchState.LoadPatch;
		}

		yield return new WaitUntil(() =>
			patchState == PatchState.ProceedPatch ||
			patchState == PatchState.LoadPatch);

		TapjoyManager.TrackFunnelEvent(TapjoyManager.FunnelStep.PatchDownloadStart);
		yield return StartCoroutine(UpdatePatch());
		// With nothing to update no patch popup is shown, so loading the cached bundles completes the patch.
		if (patchState == PatchState.LoadPatch)
		{
			SavePatchHistory();
			patchState = PatchState.PatchComplete;
		}
		// PatchComplete comes from the block above or from HandlePatchPopupClosedMessage.
		// DownloadPatchFailed comes from LoadOrDownload.
		yield return new WaitUntil(() =>
			patchState == PatchState.PatchComplete ||
			patchState == PatchState.DownloadPatchFailed);

		if (patchState == PatchState.PatchComplete)
		{
			State = TaskState.Success;
		}
		else
		{
			State = TaskState.Failed;
		}
	}

	/// <summary>
	/// Proceed to download patch.
	/// </summary>
	private void ProceedToDownloadPatch()
	{
		// Setting ProceedPatch releases the wait in StartPatchProcess that follows the update
		// prompt.
		patchState = PatchState.ProceedPatch;
		SceneManager.Instance.ShowPatchPopup();
	}

	/// <summary>
	/// Save patch history to play pref.
	/// </summary>
	private void SavePatchHistory()
	{
		// Overall done starts true and is cleared if any entry left after removing Delete entries
		// is still not done.
		PatchHistory.Instance.done = true;

		// 삭제 대상은 지운다.
		PatchHistory.Instance.entries
			.RemoveAll(m_predicateHEntryToDelete);

		foreach (PatchHistory.Entry historyEntry in PatchHistory.Instance.entries)
		{
			if (!historyEntry.done)
			{
				PatchHistory.Instance.done = false;
			}
		}
		PatchHistory.Instance.Save();
		DebugTools.Log("Updated PatchHistory");
	}

	private bool HasCartoonDownloaded()
	{
		PatchHistory.Entry hEntry = PatchHistory.Instance.entries.Find(m_predicateHEntryLatest);
		// Counts as downloaded only when the history entry exists and Unity's cache holds its
		// recorded path at its recorded version.
		return hEntry != null && Caching.IsVersionCached(hEntry.path, hEntry.version);
	}

	private string ResourceType
	{
		get { return PlatformNaming.SupportedName(Application.platform); }
	}

	/// <summary>
	/// Download and initialize patch description.
	/// </summary>
	/// <returns></returns>
	private IEnumerator UpdatePatchDescription()
	{
		int serverId = CommunicationManager.Instance.PatchVersion;
		// Patch base URL is "<PatchServer>/p/p/<PatchVersion>". LoadOrDownload reuses it, so this
		// coroutine must run first.
		patchURL = string.Format("{0}/p/p/{1}", CommunicationManager.Instance.PatchServer, serverId);
		string patchDescPath = string.Format("{0}/patch-{1}.json", patchURL, ResourceType);
		WWW www = new WWW(patchDescPath);
		yield return www;
		// Yield break inside the try still runs the finally block, so the WWW is disposed on every
		// exit.
		try
		{
			if (www.isDone && string.IsNullOrEmpty(www.error))
			{
				PatchDescription.Read(www.text);
				// Read can leave Instance null for text it cannot use, and that is treated as a
				// failed description.
				if (PatchDescription.Instance == null)
				{
					SceneManager.Instance.ShowConfirmPopup(GameData.UITextRepository.Instance.GetText((int)TextKey.CLIENT_UPDATE_DESC_ERROR_TITLE), GameData.UITextRepository.Instance.GetText((int)TextKey.CLIENT_UPDATE_DESC_ERROR_REASON_1), null, string.Empty);
					patchState = PatchState.DownloadDescriptionFailed;
					yield break;
				}
			}
			else
			{
				DebugTools.Log("www error.");
				SceneManager.Instance.ShowConfirmPopup(GameData.UITextRepository.Instance.GetText((int)TextKey.CLIENT_UPDATE_DESC_ERROR_TITLE), GameData.UITextRepository.Instance.GetText((int)TextKey.CLIENT_UPDATE_DESC_ERROR_REASON_2), null, string.Empty);
				patchState = PatchState.DownloadDescriptionFailed;
				yield break;
			}
		}
		finally
		{
			www.Dispose();
		}

		// History is reconciled only after a successful download, and only then is success
		// reported.
		UpdatePatchHistory();
		patchState = PatchState.DownloadDescriptionSuccess;
		yield return null;
	}

	/// <summary>
	/// Update patch history.
	/// </summary>
	private void UpdatePatchHistory()
	{
		if (PatchDescription.Instance == null) 
		{
			return;
		}
		// Loads saved history only when the in-memory list is null or empty, so entries kept from
		// an earlier run are not reloaded.
		if (null == PatchHistory.Instance.entries||
			0 == PatchHistory.Instance.entries.Count)
		{
			PatchHistory.Load();
		}

		// A newer description version resets the overall done flag so the next save reflects the
		// new patch.
		if (PatchHistory.Instance.version < PatchDescription.Instance.version)
		{
			PatchHistory.Instance.version = PatchDescription.Instance.version;
			PatchHistory.Instance.done = false;
		}
		PatchDescription.Instance.entries.ForEach((PatchDescription.Entry pEntry) =>
		{
			UpdatePatchHistoryEntry(pEntry);
		});

		// 패치 순서에 dependancy 있음.
		PatchHistory.Instance.entries.Sort(
			FunctionalComparer<PatchHistory.Entry>.Create(m_funcHEntryCompare));

		// Runs after the sort, so entries marked Delete keep their sorted place and UpdatePatch
		// reaches them.
		PatchHistory.Instance.entries.ForEach(m_actionHEntryClean);
	}

	// 패치 설명 항목에 맞춰 이력 항목의 상태를 갱신한다.
	private void UpdatePatchHistoryEntry(PatchDescription.Entry pEntry)
	{
		// Four cases: a new asset, a newer version in the description, an up-to-date version in
		// cache, or a version missing from cache. The first, second and fourth need an update.
		PatchHistory.Entry hEntry = PatchHistory.Instance.entries.Find((PatchHistory.Entry e) => { return e.assetId == pEntry.assetId; });
		if (hEntry == null)
		{
			hEntry = new PatchHistory.Entry
			{
				state = PatchHistory.State.Update,
				assetId = pEntry.assetId,
				done = false,
			};
			PatchHistory.Instance.entries.Add(hEntry);
		}
		else if (hEntry.version < pEntry.version)
		{
			hEntry.state = PatchHistory.State.Update;
			hEntry.done = false;
		}
		else if (Caching.IsVersionCached(hEntry.path, hEntry.version))
		{
			hEntry.state = PatchHistory.State.Latest;
			hEntry.done = true;
		}
		else
		{
			// 캐시에 없는 경우 업데이트
			hEntry.state = PatchHistory.State.Update;
			hEntry.done = false;
		}

		// Only entries needing an update take the description's data. For example, history at
		// version 3 against description version 4 gets version 4 and the path
		// "<persistentDataPath>/assets/<filename>.unity3d".
		if (!hEntry.done)
		{
			hEntry.version = pEntry.version;
			hEntry.filesize = pEntry.filesize;
			hEntry.filename = pEntry.filename;
			hEntry.path = string.Format("{0}/assets/{1}.unity3d", Application.persistentDataPath, pEntry.filename);
            hEntry.crc = pEntry.crc;
        }
	}

	/// <summary>
	/// Update patch with history.
	/// </summary>
	/// <returns></returns>
	private IEnumerator UpdatePatch()
	{
		// Count tracks how many entries have been handled, for progress display. It counts the
		// cartoon first, then every other entry, including Latest ones skipped without loading.
		int count = 0;
		int total = PatchHistory.Instance.entries.Count;

		// 일단 Cartoon 파일을 받는다.	
		if (PatchHistory.Instance.entries.Exists(m_predicateHEntryLatest) && !HasCartoonDownloaded())
		{
			yield return StartCoroutine(LoadPatchEntry(0,
				PatchHistory.Instance.entries.Find(
					(PatchHistory.Entry e) => { return e.assetId == cartoonId; }),
				count, total));
			count++;
		}

		// 그 외 다른 파일을 받는다.
		for(int i = 0; i < PatchHistory.Instance.entries.Count; ++i)
		{
			// Cartoon is skipped here because the block above has already handled it.
			if (PatchHistory.Instance.entries[i].assetId == cartoonId)
				continue;

			if (PatchHistory.Instance.entries[i].state == PatchHistory.State.Latest)
			{
				count++;
				continue;
			}

			// load asset version from ResourceWrapper.
			yield return StartCoroutine(
				LoadPatchEntry(0, PatchHistory.Instance.entries[i], count, total));

			count++;
		}
	}

	/// <summary>
	/// Update progress comment UI.
	/// </summary>
	/// <param name="filename"></param>
	/// <param name="total"></param>
	/// <param name="count"></param>
	/// <param name="progress"></param>
    private void UpdateCommentUI(string filename, int total, int count, int progress, long totalBytes)
    {
        // Callers in this file always pass a non-empty filename, so only the else branch runs for
        // them.
        if (string.IsNullOrEmpty(filename))
        {
            if (!PatchHistory.Instance.HasUpdates())
            {
                MessagingSystem.Instance.TriggerMessage(new TitleLabelChangeMessage("Downloading\n"));
            }
        }
        else
        {
			if (!PatchHistory.Instance.HasUpdates())
            {
                // Overall percentage is count * 100 / total, so 3 of 12 entries shows 25.
                string str = string.Format(GameData.UITextRepository.Instance.GetText((int)TextKey.CLIENT_UPDATE_MAIN_PROGRESS), (count * 100f / total));
                MessagingSystem.Instance.TriggerMessage(new TitleLabelChangeMessage(str));
            }
            else if (!SceneManager.Instance.IsPatchPopupShowing)
            {
                string str = string.Format(GameData.UITextRepository.Instance.GetText((int)TextKey.CLIENT_UPDATE_ITEM_PROGRESS), progress);
                MessagingSystem.Instance.TriggerMessage(new TitleLabelChangeMessage(str));
            }
            else
            {
                MessagingSystem.Instance.TriggerMessage(new PatchLabelChangeMessage(string.Empty, total, count, progress, totalBytes));
            }
        }
    }

    /// <summary>
    /// Load or download resource.
    /// </summary>
    /// <param name="assetVersion"></param>
    /// <param name="hEntry"></param>
    /// <param name="count"></param>
    /// <param name="total"></param>
    /// <returns></returns>
    private IEnumerator LoadPatchEntry(int assetVersion, PatchHistory.Entry hEntry, int count, int total)
	{
		PatchDescription.Entry pEntry = PatchDescription.Instance.entries.Find((PatchDescription.Entry e) => { return e.assetId == hEntry.assetId; });
		// A missing description entry is only logged here, and processing goes on with pEntry
		// null.
		if (pEntry == null && hEntry.state != PatchHistory.State.Delete)
		{
			DebugTools.LogError("PatchEntry not found:" + hEntry.assetId);
		}

		if (hEntry.state == PatchHistory.State.Delete)
		{
			DeleteOldPatch(pEntry, hEntry);
		}
		else
		{
			// 이전 버전의 파일 삭제
			int loadedVersion = ResourceWrapper.Instance.GetAssetVersion(pEntry.assetId);
			// Skips assets already loaded at this version or newer. A loaded version of 2 against
			// 3 unloads the old asset first, and a negative value means nothing is loaded.
			if (loadedVersion >= pEntry.version) yield break;
			if (loadedVersion >= 0) ResourceWrapper.Instance.UnloadAsset(pEntry.assetId, true);

			if (hEntry.state == PatchHistory.State.Update)
			{
				DeleteOldPatch(pEntry, hEntry);
			}
			yield return StartCoroutine(
					LoadOrDownload(assetVersion, pEntry, hEntry, count, total));
		}
	}

	private void DeleteOldPatch(PatchDescription.Entry pEntry, PatchHistory.Entry hEntry)
	{
		if (Caching.IsVersionCached(hEntry.path, hEntry.version))
		{
			// Acts only when the old path and version are still cached, and the returned WWW is
			// not kept.
			WWW.LoadFromCacheOrDownload(hEntry.path, hEntry.version, 1u);
		}
	}

	/// <summary>
	/// Try to load from cache, if not exists then download resource.
	/// </summary>
	/// <param name="pEntry"></param>
	/// <param name="total"></param>
	/// <param name="count"></param>
	/// <param name="hEntry"></param>
	/// <returns></returns>
	private IEnumerator LoadOrDownload(int assetVersion, PatchDescription.Entry pEntry, PatchHistory.Entry hEntry, int count, int total)
	{
		// Bundle URL is "<patchURL>/<version>/<filename>.unity3d", and the cache check and
		// download use the same URL and version.
		string url = string.Format("{0}/{1}/{2}.unity3d", patchURL, pEntry.version, pEntry.filename);
		bool hasCaced = Caching.IsVersionCached(url, pEntry.version);
		// Download file from server
		if (hasCaced == false)
		{
			WWWDownloadSession session = CommunicationManager.Instance.GetPatchSession(url, pEntry.version);
			int progress = 0;
			// Polls once per fixed update and updates the UI only when the session's progress
			// value changes.
			while (session.State == SessionState.WaitingServerResponse)
			{
				if (session.WWW != null && session.Progress != progress)
				{
					UpdateCommentUI("받는 중", total, count, session.Progress, pEntry.filesize);
					progress = session.Progress;
				}
				yield return new WaitForFixedUpdate();
			}

			yield return new WaitUntil(() =>
				session.State == SessionState.ReceivedServerResponse ||
				session.State == SessionState.FileNotFound ||
				session.State == SessionState.SessionFailed);
			// Either failure state ends the patch: it shows the error, finishes the session and
			// sets DownloadPatchFailed, which ends the final wait in StartPatchProcess.
			if (session.State == SessionState.FileNotFound || session.State == SessionState.SessionFailed)
			{
				SceneManager.Instance.ShowConfirmPopup("Patch Failed", session.ErrorMessage, null, string.Empty);
				session.Finish();
				patchState = PatchState.DownloadPatchFailed;
				yield break;
			}

			UpdateCommentUI("읽는 중", total, count, 100, 0);
			LoadAsset(session.WWW, pEntry, hEntry);
			session.Finish();
		}
		else
		{
			// Load from cache folder
			WWW www = WWW.LoadFromCacheOrDownload(url, pEntry.version);
			yield return www;
			
			UpdateCommentUI("읽는 중", total, count, 100, 0);
			LoadAsset(www, pEntry, hEntry);

			www.Dispose();
			www = null;
		}
		yield return null;
	}

	/// <summary>
	/// Add asset bundle to AssetManager.
	/// </summary>
	/// <param name="patchDescription"></param>
	/// <param name="patchHistory"></param>
	private void LoadAsset(WWW www, PatchDescription.Entry patchDescription, PatchHistory.Entry patchHistory)
	{
		// On a failed or unfinished request nothing changes, and the entry keeps its Update state
		// and not-done flag.
		if (www != null && www.isDone && string.IsNullOrEmpty(www.error))
		{
			patchHistory.filesize = patchDescription.filesize;
			patchHistory.crc = patchDescription.crc;
			patchHistory.version = patchDescription.version;
			patchHistory.state = PatchHistory.State.Latest;
			patchHistory.done = true;
			patchHistory.version = patchDescription.version;

			Caching.MarkAsUsed(www.url, patchDescription.version);  // 사용되었다고 표시해야 캐시에서 안날라 감.
			// Hands the bundle from this request to PatchAssetManager together with its
			// description entry.
			PatchAssetManager.Instance.AddAssetBundleResources(patchDescription, www.assetBundle);
		}
	}

	/// <summary>
	/// Values the patch flow moves through in patchState. StartPatchProcess waits on pairs of them.
	/// </summary>
	private enum PatchState
	{
		None = 0,
		DownloadDescriptionSuccess = 1,
		DownloadDescriptionFailed = 2,
		ProceedPatch = 3,
		DownloadPatchFailed = 4,
		LoadPatch = 5,
		PatchComplete = 6,
	}
}
