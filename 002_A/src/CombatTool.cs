/*
 * Drives a battle scene by hand from keyboard and mouse. On Start it finds the SceneBattleTool,
 * loads gameplay data from the persistent data path and watches effect prefabs on disk; any prefab
 * change sets a flag that LateUpdate turns into a full teardown and restart of the combat. Each
 * frame, Update routes clicks and keys for the controlled hero into that hero's logic-side target,
 * seek destination and command queue. StartCombatScene must run before input does anything,
 * because it picks the first controlled hero and adds the colliders that the mouse raycasts need.
 */
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Cards;
using VALMEBEX.GameLogic.Logic;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameData;
using System.IO;

public class CombatTool : MonoBehaviour {

    private SceneBattleTool _battle;
    private HeroActor _currentHero;
    private HeroActor _currentTargetHero;
    private FileSystemWatcher watcher;
    /// <summary>
    /// Set from the watcher callback and consumed in LateUpdate, so the restart runs on Unity's
    /// main thread rather than on the thread that raises FileSystemWatcher events.
    /// </summary>
    private bool needToRestart = false;

    /// <summary>
    /// Z stops the hero, X and C are the two normal attacks, A to F are UseSkill_01 to UseSkill_04
    /// and Q is the ultimate; Z is handled on its own path and skipped in the mapping loop.
    /// </summary>
    private Dictionary<KeyCode, BehaviorTypes> _behaviorKeyMapping = new Dictionary<KeyCode, BehaviorTypes>();
    
    void Awake()
    {
        _behaviorKeyMapping[KeyCode.Z] = BehaviorTypes.Idle;
        _behaviorKeyMapping[KeyCode.X] = BehaviorTypes.NormalAttack01;
        _behaviorKeyMapping[KeyCode.C] = BehaviorTypes.NormalAttack02;
        _behaviorKeyMapping[KeyCode.A] = BehaviorTypes.UseSkill_01;
        _behaviorKeyMapping[KeyCode.S] = BehaviorTypes.UseSkill_02;
        _behaviorKeyMapping[KeyCode.D] = BehaviorTypes.UseSkill_03;
        _behaviorKeyMapping[KeyCode.F] = BehaviorTypes.UseSkill_04;
        _behaviorKeyMapping[KeyCode.Q] = BehaviorTypes.UseSkill_Ult;
    }
	
    void Start()
    {
        // Update does nothing while this is null.
        _battle = FindObjectOfType<SceneBattleTool>();

        LoadBattleWorldData();

        InitFileSystemWatcher();
    }    

    void LoadBattleWorldData()
    {
        DataFileManager.Instance.LoadGameplayData(Application.persistentDataPath);
    }
    
    void Update()
    {       
        // Input is ignored until a combat has started and picked a hero; this also gates the
        // number-key hero selection inside UpdateHeroAction.
        if (_battle == null || _currentHero == null)
            return;
        UpdateHeroAction();
    }

    void LateUpdate()
    {
        // Runs after every Update of the frame. The flag is cleared before the restart, so a
        // prefab change reported during the restart triggers one more restart on the next frame.
        if (needToRestart)
        {
            PrefabPoolingSingletonComponent.Instance.CleanupAllPool();
            needToRestart = false;

            CleanUpCombat();
            StartCombatScene();
        }
    }

    void OnDestroy()
    {
        if (watcher != null)
        {
            // Removing a newly built delegate works because delegate equality compares target and
            // method, so these lines detach the handlers added in InitFileSystemWatcher.
            watcher.Changed -= new FileSystemEventHandler(Watcher_Changed);
            watcher.Created -= new FileSystemEventHandler(Watcher_Changed);
            watcher.Deleted -= new FileSystemEventHandler(Watcher_Changed);
            watcher.EnableRaisingEvents = false;
            watcher = null;
        }
    }

    void InitFileSystemWatcher()
    {
        watcher = new FileSystemWatcher();
        // Path.GetFullPath resolves this relative path against the process's current working
        // directory.
        string path = Path.GetFullPath(Path.Combine("Assets", "GamePatch", "Resources", "EffectData"));
        watcher.Path = path;
        watcher.NotifyFilter = NotifyFilters.LastAccess | NotifyFilters.LastWrite
       | NotifyFilters.FileName | NotifyFilters.DirectoryName
       ;
        watcher.Filter = "*.prefab"; //확장자  

        // Created, changed or deleted .prefab files anywhere under EffectData, subfolders
        // included, all lead to the same restart.
        watcher.Changed += new FileSystemEventHandler(Watcher_Changed);
        watcher.Created += new FileSystemEventHandler(Watcher_Changed);
        watcher.Deleted += new FileSystemEventHandler(Watcher_Changed);
        watcher.EnableRaisingEvents = true;
        watcher.IncludeSubdirectories = true;
    }

    void Watcher_Changed(object sender, FileSystemEventArgs e)
    {
        needToRestart = true;
    }

    void UpdateHeroAction()
    {        
        // Resolves the controlled actor to its logic hero by EntityId; if it is no longer in the
        // battle's hero list, no input is processed this frame.
        var actorControl = _battle.LogicComponent.Battle.AllHeroes.Select(l => l).FirstOrDefault(l => l.EntityId.Equals(_currentHero.EntityId));
        if (actorControl == null)
            return;
        
        // 목적지로 이동하기..
        var MouseLeftDown = Input.GetMouseButtonDown(0);
        var MouseRighteDown = Input.GetMouseButtonDown(1);

        if (MouseLeftDown || MouseRighteDown)
        {
            Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Intersects the mouse ray with the ground plane y = 0. For example, origin (0,10,0)
            // and direction (0,-0.5,0.5) give t = -20 and dest = (0,0,10); only x and z are kept
            // as the 2D seek point.
            float t = cameraRay.origin.y / cameraRay.direction.y;
            Vector3 dest = cameraRay.origin - cameraRay.direction * t;
            dest.y = 0.0f;
            Vector2 newdest = new Vector2(dest.x, dest.z);
            
            if (MouseRighteDown)
            {
                // Right-click on any actor's collider, the controlled one included, targets that
                // actor. Right-click on the ground moves the hero only when it is idle or already
                // seeking; during any other behavior the ground click is ignored.
                if (UpdateCurrentTarget(cameraRay, dest))
                {
                    actorControl.SetTarget(_currentTargetHero.EntityId);
                }
                else if (actorControl.CurrentBehavior == BehaviorTypes.Idle ||
                    actorControl.CurrentBehavior == BehaviorTypes.SeekPosition)
                {
                    actorControl.SetTarget(EntityId.Invalid);
                    actorControl.SeekDestination = newdest;
                    actorControl.MoveCommandQueue.Enqueue(BehaviorTypes.SeekPosition);
                }
            }
            else if (MouseLeftDown)
            {
                // Left-click switches control to the clicked hero; the return value is not needed
                // here.
                ChangeControlHero(cameraRay, dest);
            }            
        }

        // Z works during any behavior: it clears the target and queues Idle.
        if (Input.GetKeyDown(KeyCode.Z))
        {
            actorControl.SetTarget(EntityId.Invalid);
            actorControl.MoveCommandQueue.Enqueue(BehaviorTypes.Idle);
        }

        foreach (var key in _behaviorKeyMapping.Keys)
        {            
            // Other keys act only from Idle or SeekPosition; presses during any other behavior are
            // dropped, not queued.
            if (key != KeyCode.Z && Input.GetKeyDown(key))
            {
                if (actorControl.CurrentBehavior == BehaviorTypes.Idle ||
                    actorControl.CurrentBehavior == BehaviorTypes.SeekPosition)
                {
                    // Finds the skill bound to the slot this behavior maps to; a missing slot logs
                    // a message and queues nothing.
                    var skillInfo = actorControl.SkillSlots.FirstOrDefault(s => s.Key == _behaviorKeyMapping[key].GetSkillSlotByBehavior()).Value;
                    if(_behaviorKeyMapping[key] != BehaviorTypes.Idle && skillInfo == null) //idle은 스킬이 없다고 되는거니끼 이런경우에만 스킬 사용 오류 메세지 안나오게~
                        DebugTools.Log("No skill at slot " + _behaviorKeyMapping[key].GetSkillSlotByBehavior());
                    else
                    {
                        // A hero picked by right-click or SetTarget stays the target for every
                        // later skill key. With none, the skill aims at the ground point under the
                        // cursor, computed as for mouse clicks.
                        if (_currentTargetHero != null)
                        {
                            actorControl.SetTarget(_currentTargetHero.EntityId);
                        }
                        else
                        {
                            Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                            float t = cameraRay.origin.y / cameraRay.direction.y;
                            Vector3 dest = cameraRay.origin - cameraRay.direction * t;
                            dest.y = 0.0f;
                            Vector2 newdest = new Vector2(dest.x, dest.z);

                            actorControl.SetTarget(EntityId.Invalid);
                            actorControl.SeekDestination = newdest;
                        }

                        var behavior = _behaviorKeyMapping[key];
                        // Under Chaos only the two normal attacks are swapped for their Metamorph
                        // variants; skill slots and the ultimate go out unchanged.
                        if(actorControl.HasStatus(HeroStatus.Chaos)) //혼란은 스킬만 반대로 나가지롱
                        {
                            if(behavior == BehaviorTypes.NormalAttack01)
                                behavior = BehaviorTypes.MetamorphNormalAttack01;

                            if(behavior == BehaviorTypes.NormalAttack02)
                                behavior = BehaviorTypes.MetamorphNormalAttack02;
                        }

                        actorControl.MoveCommandQueue.Enqueue(behavior);
                    }
                }
            }
        }

        // 테스트를 위한 HeroActor 키입력 코드들
        // 선택
        for (int i = 0; i < 10; i++)
        {
            // Digit keys map to actor indices through (i + 9) % 10: key 1 gives index 0, key 9
            // index 8 and key 0 index 9. Indices past the actor count are ignored.
            if (Input.GetKeyDown(KeyCode.Alpha0 + i))
            {
                if ((i + 9) % 10 < _battle.ActorComponent.Actors.Count())
                    SetCurrentHero(_battle.ActorComponent.Actors.ElementAt((i + 9) % 10));
            }
        }
    }

    public void ApplyTeamSetting()
    {
        
    }

    /// <summary>
    /// Stores the target even when no hero is controlled, and later skill keys use it; a null
    /// target leaves the current one in place.
    /// </summary>
    public void SetTarget(HeroActor target)
    {
        if (target == null)
            return;

        _currentTargetHero = target;

        if (_currentHero != null)
        {
            var control = _battle.LogicComponent.Battle.Logic.FindHero(_currentHero.EntityId);

            if (control != null)
            {
                control.SetTarget(_currentTargetHero.EntityId);
            }
        }
    }

    /// <summary>
    /// Sets the shared match setting to PvE on the battleground named Tool before starting.
    /// </summary>
    public void StartCombatScene(CombatTypes combatType)
    {
        GamePlayer.Instance.CurrentMatchSetting.MatchType = VALMEBEX.GameLogic.Data.MatchTypes.PvE;
        GamePlayer.Instance.CurrentMatchSetting.BattleGroundName = "Tool";
        StartCombatScene();
    }

    void StartCombatScene()
    {
        // After starting, the first actor becomes the controlled hero and every actor gets a click
        // collider; with no actors, nothing is controlled and Update stays idle.
        _battle.StartCombat();

        if (_battle.ActorComponent.Actors.Count() > 0)
        {
            SetCurrentHero(_battle.ActorComponent.Actors.ElementAt(0));
            CreateHeroBoxCollider();
        }
    }

    

    // BoxCollider를 만들어 Raycast를 받도록 한다.
    // (예를 teleport 나 jump 종류의 스킬을 마우스로 클릭이 가능하도록)
    void CreateHeroBoxCollider()
    {
        // The box is a cube of side Height resting on the hero's origin: Height 2 gives size
        // (2,2,2) and center (0,1,0), covering y 0 to 2. Heroes with Height 0 or less get no
        // collider and cannot be clicked or targeted with the mouse.
        foreach (HeroActor hero in _battle.ActorComponent.Actors)
        {
            var scale = hero.EffectRepository.Height;

            if(scale > 0.0f)
            {
                // 이번 테스트용 전투 씬에는 Collider가 캐릭터에 없는데 왤까나
                var boxCollider = hero.gameObject.AddComponent<BoxCollider>();
                boxCollider.size = new Vector3(scale, scale, scale);
                boxCollider.center = new Vector3(0, scale / 2.0f, 0);
            }            
        }
    }

    public void CleanUpCombat()
    {
        // Resets the logic side first, then destroys every HeroActor object left in the scene.
        _battle.ResetCombat();

        var actors = FindObjectsOfType<HeroActor>();

        foreach (var actor in actors)
        {
            Object.DestroyObject(actor.gameObject);
        }

        var childList = new List<GameObject>();

        // The parents of objects named shadow_00 are collected and destroyed afterwards. Clearing
        // _currentHero makes Update ignore input until StartCombatScene picks a hero again.
        foreach (var child in FindObjectsOfType<GameObject>())
        {
            if (child.name == "shadow_00")
            {
                childList.Add(child.transform.parent.gameObject);
            }
        }

        foreach (var delete in childList)
        {
            Object.DestroyObject(delete);
        }
        

        _currentHero = null;
    }
    
    private bool ChangeControlHero(Ray ray , Vector3 dest)
    {
        RaycastHit hit;


        // A hit counts only when the struck transform carries a HeroActor that is one of the
        // battle's actors; UpdateCurrentTarget applies the same test.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            foreach (var actor in _battle.ActorComponent.Actors)
            {
                if (hit.transform.GetComponent<HeroActor>() == actor)
                {
                    SetCurrentHero(actor);
                    return true;
                }
            }
        }

        return false;
    }

    private bool UpdateCurrentTarget(Ray ray, Vector3 dest)
    {
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            foreach (var actor in _battle.ActorComponent.Actors)
            {
                if (hit.transform.GetComponent<HeroActor>() == actor)
                {
                    _currentTargetHero = actor;
                    return true;
                }
            }
        }

        return false;
    }

    private void SetCurrentHero(HeroActor newHero)
    {
        // Reselecting the current hero does nothing. Before control moves, the previously
        // controlled hero has its target cleared, its seek point zeroed and Idle queued.
        if (newHero == _currentHero)
            return;

        if (_currentHero != null)
        {
            var control = _battle.LogicComponent.Battle.Logic.FindHero(_currentHero.EntityId);
            control.SetTarget(EntityId.Invalid);            
            control.SeekDestination = Vector2.zero;
            control.MoveCommandQueue.Enqueue(BehaviorTypes.Idle);
        }
        
        _currentHero = newHero;
    }
}
