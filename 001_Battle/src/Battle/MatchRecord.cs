/*
 * Records a match as its settings plus a frame-keyed collection of per-frame changes kept in
 * insertion order. The getters derived from the settings are JsonIgnore, leaving the settings and
 * the frame collection as the public members Json.NET writes, and each derived value is recomputed
 * on every read.
 */
namespace Battle
{
	using VALMEBEX.GameLogic.Data;
	using Newtonsoft.Json;
	using System;
	using System.Collections.ObjectModel;
	using System.Linq;

	public partial class MatchRecord
	{
		private FrameKeyedCollection frames;
		[JsonIgnore]
		private FrameChanges currentFrame;
		private MatchSetting matchSetting;

		/// <summary>
		/// With no settings, LeagueId, MatchId and Round give -1 and the team settings give null.
		/// </summary>
		public MatchRecord () : this ((MatchSetting)null)
		{
		}

		public MatchRecord (MatchSetting matchSetting)
		{
			this.MatchSetting = matchSetting;
			this.frames = new FrameKeyedCollection ();
		}

		public MatchSetting MatchSetting {
			get {
				return this.matchSetting;
			}
			set {
				this.matchSetting = value;
			}
		}

		[JsonIgnore]
		public int LeagueId {
			get {
				return this.MatchSetting == null || this.MatchSetting.Metadata == null ? -1 : this.MatchSetting.Metadata.LeagueId;
			}
		}

		[JsonIgnore]
		public int MatchId {
			get {
				return this.MatchSetting == null || this.MatchSetting.Metadata == null ? -1 : this.MatchSetting.Metadata.MatchId;
			}
		}

		[JsonIgnore]
		public int Round {
			get {
				return this.MatchSetting == null || this.MatchSetting.Metadata == null ? -1 : this.MatchSetting.Metadata.Round;
			}
		}

		[JsonIgnore]
		public TeamSetting LeftTeamSetting {
			get {
				return (this.MatchSetting == null) ? null : this.MatchSetting.LeftTeam;
			}
		}

		[JsonIgnore]
		public TeamSetting RightTeamSetting {
			get {
				return (this.MatchSetting == null) ? null : this.MatchSetting.RightTeam;
			}
		}

		public KeyedCollection<int, FrameChanges> Frames {
			get {
				return this.frames;
			}
		}

		[JsonIgnore]
		public int LastFrame {
			get {
				// Uses the last item in insertion order, not the largest frame: frames added as 7
				// then 3 give 3. An empty record gives int.MaxValue.
				return (this.Frames.Count <= 0) ? int.MaxValue : this.Frames.ElementAt (this.Frames.Count - 1).Frame;
			}
		}

		public override string ToString ()
		{
			return base.ToString ();
		}
	}

}
