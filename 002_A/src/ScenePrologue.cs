/*
 * Runs the prologue scene. InitScene shows the cutscene and starts loading the prologue battle
 * scene in the background with activation held back. Before the load starts, a match setting is
 * read from prologue_pve.json in persistent data and stored on the player. The back button, or a
 * PrologueSkipPressedMessage that the cutscene queues on skip or when it finishes, releases the
 * held activation so the battle scene takes over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.Core.IO;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

public class ScenePrologue : SceneBase
{
    private AsyncOperation nextSceneOperation = null;

    void Awake()
    {
        // Registered in Awake and removed in OnDestroy, so the handler is not called after this
        // scene object is gone.
        MessagingSystem.Instance.AttachListener(typeof(PrologueSkipPressedMessage), new MessageHandlerDelegate(this.HandlePrologueSkipPressedMessage));
    }
    
    void OnDestroy()
    {
        MessagingSystem.Instance.DetachListener(typeof(PrologueSkipPressedMessage), new MessageHandlerDelegate(this.HandlePrologueSkipPressedMessage));
    }    
    
    protected override void InitScene()
    {
        SceneManager.Instance.SetCurrentSceneUIRoot(trUIRoot);
        SceneManager.Instance.ShowPrologueCutscene();
        StartCoroutine(PreloadNextScene());
    }

    protected override void OnBackButtonPressed ()
    {
        // Does nothing until PreloadNextScene has started the load.
        if (nextSceneOperation != null)
            nextSceneOperation.allowSceneActivation = true;
    }

    private bool HandlePrologueSkipPressedMessage(BaseMessage msg)
    {
        PrologueSkipPressedMessage m = msg as PrologueSkipPressedMessage;
        if (m != null)
        {
            OnBackButtonPressed();
            // Returns true only for a PrologueSkipPressedMessage; any other message is reported as
            // not handled.
            return true;
        }
        return false;
    }

    IEnumerator PreloadNextScene()
    {
        // The match setting is applied before the load begins, so it is already in place when the
        // battle scene activates.
        StartProloguePvE();
        
        nextSceneOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SceneBattleProloguePvE");

        // Loading continues until the scene is ready, but the switch waits until
        // allowSceneActivation becomes true.
        nextSceneOperation.allowSceneActivation = false;
        yield return nextSceneOperation;
    }

    //프롤로그 PVE 설정 
    private void StartProloguePvE()
    {
        var matchSetting = LoadPrologueSetting();

        if (matchSetting != null)
        {
            GameServices.MatchSetup.SetDailyChallengeAttempt(matchSetting);

            GamePlayer.Instance.CurrentMatchSetting = matchSetting;
            GamePlayer.Instance.selectedStage = 900001;
        }
    }

    //프롤로그 PVE 설정을 로딩. 
    private MatchSetting LoadPrologueSetting()
    {
        MatchSetting setting = null;

        string filePath = UnityEngine.Application.persistentDataPath;
        filePath += "/prologue_pve.json";
        // A missing file or a parse error leaves the result null, and StartProloguePvE then
        // changes nothing; a parse error also shows an exception popup and is logged.
        if (File.Exists(filePath))
        {
            string content = TextFileHelper.Load(filePath);
            try
            {
                setting = JsonConvert.DeserializeObject<MatchSetting>(content);
            }
            catch (Exception e)
            {
                SceneManager.Instance.ShowExceptionPopup("LoadPrologueSetting", e);
                DebugTools.Log("Parse Error = " + e.Message);
                return null;
            }
        }

        return setting;
    }
}
