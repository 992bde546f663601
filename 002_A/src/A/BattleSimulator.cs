using System;
using System.Collections.Generic;
using System.Linq;
using Battle;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Replay;
using VALMEBEX.GameLogic.Character;

namespace A
{
	/// <summary>
	/// The client's battle driver (BattleLogicComponent.Battle): runs one Battle.BattleBase a logic
	/// frame per Update and hands the recorded frames to the view.
	/// </summary>
	public abstract class BattleSimulator
	{
		private readonly HashSet<int> availableCards = new HashSet<int>();
		private bool paused;

		protected BattleSimulator(BattleBase logic)
		{
			this.Logic = logic;
		}

		/// <summary>
		/// Raised once for each strategy card of the left team when it turns castable.
		/// </summary>
		public event EventHandler<CardEventArgs> CardAvailable;

		public BattleBase Logic { get; protected set; }

		public Team LeftTeam { get { return this.Logic.LeftTeam; } }

		public Team RightTeam { get { return this.Logic.RightTeam; } }

		public MatchResult BattleSummary { get { return this.Logic.BattleSummary; } }

		public GameTime GameTime { get { return this.Logic.GameTime; } }

		public MatchMetadata Metadata { get { return this.Logic.Metadata; } }

		public MatchTypes MatchType { get { return this.Logic.MatchType; } }

		public GameStates GameState { get { return this.Logic.GameState; } }

		public BattleGroundData BattleGroundData { get { return this.Logic.BattleGround; } }

		public int Frame { get { return this.Logic.CurrentFrame; } }

		public IEnumerable<Hero2> AllHeroes { get { return this.Logic.Entities; } }

		/// <summary>
		/// The frames recorded so far; null for a battle that records nothing.
		/// </summary>
		public MatchRecord BattleHistory { get { return this.Logic.Controller; } }

		/// <summary>
		/// The analysis starts from the set-up: the heroes' starting placements are kept as frame 0.
		/// </summary>
		public void BuildInitialAnalysisModel()
		{
			MatchRecord record = this.BattleHistory;
			if (record == null || record.Frames.Contains(0))
			{
				return;
			}
			FrameChanges start = new FrameChanges(0);
			foreach (Hero2 hero in this.Logic.LivingEntities)
			{
				start.PlacementChanges.Add(new PlacementChange { EntityId = hero.EntityId, Position = hero.Position, Direction = hero.Direction });
			}
			record.Frames.Add(start);
		}

		public FrameChanges OnGetSnapshot(int frame)
		{
			MatchRecord record = this.BattleHistory;
			return record != null && record.Frames.Contains(frame) ? record.Frames[frame] : null;
		}

		public virtual void Update()
		{
			if (this.paused)
			{
				return;
			}
			this.Logic.Update();
			foreach (Card card in this.LeftTeam.Slots)
			{
				if (!card.IsCastable)
				{
					this.availableCards.Remove(card.Id);
				}
				else if (this.availableCards.Add(card.Id) && this.CardAvailable != null)
				{
					this.CardAvailable(this, new CardEventArgs(card.Id));
				}
			}
		}

		public void Pause()
		{
			this.paused = true;
		}

		public void Resume()
		{
			this.paused = false;
		}

		public virtual bool HardCastCard(int cardId, EntityId targetId)
		{
			return this.Logic.HardCastCard(cardId, targetId);
		}

		/// <summary>
		/// The scene is gone: listeners and recorded frames are let go.
		/// </summary>
		public void Clear()
		{
			this.CardAvailable = null;
			if (this.BattleHistory != null)
			{
				this.BattleHistory.Frames.Clear();
			}
		}
	}

	/// <summary>
	/// PvE, raid and replayed-control battles: the player's target changes and card casts are
	/// recorded into ControlReplay.
	/// </summary>
	public class HostBattleSimulator : BattleSimulator
	{
		public HostBattleSimulator(MatchSetting setting) : base(new ReplayBattle(setting))
		{
		}

		public BattleControlReplay ControlReplay { get { return ((ReplayBattle)this.Logic).Replay; } }

		public void SetTarget(IDictionary<EntityId, EntityId> sourceTargetTable, int duration)
		{
			this.Logic.SetTarget(sourceTargetTable, duration);
		}
	}

	/// <summary>
	/// League and tournament matches: the server's match played back frame by frame, no controls.
	/// </summary>
	public class LeagueBattleSimulator : BattleSimulator
	{
		public LeagueBattleSimulator(MatchSetting setting) : base(new ScriptedBattle(setting))
		{
		}
	}

	public class ChaseBattleSimulator : BattleSimulator
	{
		public ChaseBattleSimulator(MatchSetting setting) : base(new ChaseBattle(setting))
		{
		}

		/// <summary>
		/// The chase goes on after a continue: a new chase of the same heroes, each standing and
		/// facing where it stood, with the continue counted, from the frame where the lost one ended.
		/// </summary>
		public void ChangeChaseHeroes()
		{
			MatchSetting setting = new MatchSetting(this.Logic);
			MatchMetadata metadata = setting.Metadata;
			metadata.ContinuePosition = new Dictionary<int, UnityEngine.Vector2>();
			metadata.ContinueDirection = new Dictionary<int, UnityEngine.Vector2>();
			foreach (Hero2 hero in this.LeftTeam.Members.Concat(this.RightTeam.Members))
			{
				metadata.ContinuePosition[hero.HeroIndex] = hero.Position;
				metadata.ContinueDirection[hero.HeroIndex] = hero.Direction;
			}
			metadata.ContinueCount++;
			MatchRecord record = this.BattleHistory;
			int frame = this.Frame;
			this.Logic = new ChaseBattle(setting);
			// its clock and record go on from the lost chase's last frame
			this.Logic.GameTime.ContinueFrom(frame);
			foreach (FrameChanges changes in record.Frames)
			{
				this.BattleHistory.Frames.Add(changes);
			}
		}
	}

	/// <summary>
	/// The skill preview: one hero casts one skill on one target, turn by turn.
	/// </summary>
	public class SkillPresetSimulator : BattleSimulator
	{
		private int resetDelay;
		private int idleFrames;

		public SkillPresetSimulator(MatchSetting setting) : base(new TurnBattle(setting))
		{
		}

		/// <summary>
		/// The cast has ended and the preset's reset delay (frames) has passed since.
		/// </summary>
		public bool IsCompleted
		{
			get
			{
				TurnBattle battle = (TurnBattle)this.Logic;
				return !battle.HasPendingAction && battle.AllUnitsIdle && this.idleFrames >= this.resetDelay;
			}
		}

		public void ReloadPreset(MatchSetting setting, int casterHeroId, int targetHeroId, BehaviorTypes behavior, int resetDelay)
		{
			// The new battle goes on from the old one's frame: the view's frames run on through the reload.
			TurnBattle battle = new TurnBattle(setting);
			while (battle.CurrentFrame < this.Logic.CurrentFrame)
			{
				battle.Update();
			}
			this.Logic = battle;
			this.resetDelay = resetDelay;
			this.idleFrames = resetDelay;
			Hero2 caster = battle.LeftTeam.Members.FirstOrDefault(h => h.HeroId == casterHeroId);
			Hero2 target = battle.RightTeam.Members.FirstOrDefault(h => h.HeroId == targetHeroId);
			if (caster == null || behavior == BehaviorTypes.None)
			{
				return;
			}
			if (target != null)
			{
				battle.SetTarget(new Dictionary<EntityId, EntityId> { { caster.EntityId, target.EntityId } }, int.MaxValue);
			}
			battle.QueueAction(caster.EntityId, behavior);
		}

		public override void Update()
		{
			base.Update();
			TurnBattle battle = (TurnBattle)this.Logic;
			this.idleFrames = !battle.HasPendingAction && battle.AllUnitsIdle ? this.idleFrames + 1 : 0;
		}
	}
}
