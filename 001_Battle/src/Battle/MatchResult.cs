/*
 * Holds the outcome of a match: match number, frame rate, end frame, continue count, winning side
 * and per-team statistics, all publicly settable. Winner is written by Json.NET as its enum name,
 * and WinnerTeamId derives a team id from the winner.
 */
namespace Battle
{
	using VALMEBEX.GameLogic.Data;
	using VALMEBEX.GameLogic.Logic;
	using Newtonsoft.Json;
	using System.Collections.Generic;
	using Newtonsoft.Json.Converters;
	
	public class MatchResult
	{
		private int cursor;
		[JsonIgnore]
		private Dictionary<EntityId, EntityId> targetTable;
		private int matchNo;
		private int framePerSecond;
		private int endFrame;
		private int continueCount;
		private TeamSide winner;
		private TeamBattleStats leftTeam;
		private TeamBattleStats rightTeam;

		public MatchResult ()
		{
			this.cursor = 0;
			// Keys are compared through EntityIdComparer rather than the key type's own equality;
			// the table is excluded from JSON.
			this.targetTable = new Dictionary<EntityId, EntityId> (new EntityIdComparer ());
		}

		public int MatchNo {
			get {
				return this.matchNo;
			}
			set {
				this.matchNo = value;
			}
		}

		public int FramePerSecond {
			get {
				return this.framePerSecond;
			}
			set {
				this.framePerSecond = value;
			}
		}

		public int EndFrame {
			get {
				return this.endFrame;
			}
			set {
				this.endFrame = value;
			}
		}

		public int ContinueCount {
			get {
				return this.continueCount;
			}
			set {
				this.continueCount = value;
			}
		}

		[JsonConverter(typeof(StringEnumConverter))]
		public TeamSide Winner {
			get {
				return this.winner;
			}
			set {
				this.winner = value;
			}
		}

		public TeamBattleStats LeftTeam {
			get {
				return this.leftTeam;
			}
			set {
				this.leftTeam = value;
			}
		}

		public TeamBattleStats RightTeam {
			get {
				return this.rightTeam;
			}
			set {
				this.rightTeam = value;
			}
		}

		[JsonIgnore]
		public int WinnerTeamId {
			get {
				// Returns the winning team's TeamId, which requires that team's stats to be set;
				// any Winner other than Left or Right gives int.MinValue.
				if (this.Winner == VALMEBEX.GameLogic.Logic.TeamSide.Left) {
					return this.LeftTeam.TeamId;
				}
				if (this.Winner == VALMEBEX.GameLogic.Logic.TeamSide.Right) {
					return this.RightTeam.TeamId;
				}
				return int.MinValue;
			}
		}
	}

}
