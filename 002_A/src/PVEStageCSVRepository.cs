/*
 * Turns stored PvE stage rows into PVEStageTable objects and lists stages by area. Translate first
 * cleans the row with RemoveNullString and maps blank id strings to -1, parsing the rest. It then
 * gathers up to three clear reward slots, three special reward slots and ten team and formation
 * pairs, skipping blank slots. Keys runs the inherited OnTheFly load before handing out the
 * dictionary keys, and GetStageIds relies on it. One repository is shared through Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.Core;
using SQLite;
using UnityEngine;


/// <summary>
/// Stage CSV
/// Primary ID 한개를 키값으로 CSV를 로딩 가능해야함
/// </summary>	
public class PVEStageCSVRepository : SQLiteRepository<int, PVEStageCSV, global::PVEStageTable>, IDataRepository
{
	PVEStageCSVRepository() {}

	/// <summary>
	/// Changes the passed row through RemoveNullString before reading it. A non-numeric id, count
	/// or probability makes int.Parse or float.Parse throw, and the whole translation fails.
	/// </summary>
	public override global::PVEStageTable Translate( PVEStageCSV cStageCSV )
	{
		// Format Translate
		cStageCSV.RemoveNullString();
		var cStageTable = new global::PVEStageTable();
		cStageTable.idStage = cStageCSV.StageId;
		cStageTable.idArea = cStageCSV.AreaId;
		// int.Parse accepts surrounding spaces, so " 12 " gives 12; a blank value gives -1.
		cStageTable.idPrevStage = cStageCSV.prev_stage_id.Trim().Length == 0 ? -1 : int.Parse( cStageCSV.prev_stage_id.ToString() );

		cStageTable.openConditionStar = cStageCSV.open_condition_star;

		cStageTable.timeLimit1 = cStageCSV.time_limit1;
		cStageTable.timeLimit2 = cStageCSV.time_limit2;
		cStageTable.aliveHero1 = cStageCSV.alive_hero1;
		cStageTable.aliveHero2 = cStageCSV.alive_hero2;

		cStageTable.next_stage_id = cStageCSV.next_stage_id.Trim().Length == 0 ? -1 : int.Parse( cStageCSV.next_stage_id.ToString() );
		cStageTable.team_name_id = cStageCSV.team_name_id.Trim().Length == 0 ? -1 : int.Parse( cStageCSV.team_name_id.ToString() );
		cStageTable.consume_energy = cStageCSV.consume_energy;
		cStageTable.stage_type = (global::PVEStageTable.StageType)cStageCSV.stage_type;
		cStageTable.clear_gold = cStageCSV.clear_gold;
		cStageTable.clear_exp = cStageCSV.clear_exp;
		cStageTable.clear_hero_exp = cStageCSV.clear_hero_exp;

		// i runs from 1 to 3, and the switch picks that slot's clear reward columns.
		for (int i = 1; i < 4; ++i )
		{
			string itemId = string.Empty;
			string itemCount = string.Empty;
			string itemProb = string.Empty;
			string itemKind = string.Empty;

			switch (i)
			{
				case 1:
				{
					itemId = cStageCSV.clear_item_01;
					itemCount = cStageCSV.clear_item_count_01;
					itemKind = cStageCSV.clear_kind_01;
					itemProb = cStageCSV.clear_item_prob_01;
					break;
				}
				case 2:
				{
					itemId = cStageCSV.clear_item_02;
					itemCount = cStageCSV.clear_item_count_02;
					itemKind = cStageCSV.clear_kind_02;
					itemProb = cStageCSV.clear_item_prob_02;
					break;
				}
				case 3:
				{
					itemId = cStageCSV.clear_item_03;
					itemCount = cStageCSV.clear_item_count_03;
					itemKind = cStageCSV.clear_kind_03;
					itemProb = cStageCSV.clear_item_prob_03;
					break;
				}
			}

			// The null checks matter for the kind column, which RemoveNullString does not set; any
			// blank field drops the slot. For example, item "501", count "2", kind "1" and prob
			// "0.5" give one item with Probability 0.5.
			if (itemId != null && itemId.Trim().Length > 0 
			 && itemCount != null && itemCount.Trim().Length > 0
			 && itemKind != null && itemKind.Trim().Length > 0
			 && itemProb != null && itemProb.Trim().Length > 0 )
			{
				// StageClearItem's field initializer creates Item, so its fields can be set
				// directly.
				var clearItem = new global::PVEStageTable.StageClearItem();
				clearItem.Item.ObjectId = int.Parse( itemId );
				clearItem.Item.Amount = int.Parse( itemCount );
				clearItem.Item.Kind = int.Parse( itemKind );
				// float.Parse follows the current culture's number format.
				clearItem.Probability = float.Parse( itemProb );

				cStageTable.ClearItem.Add(clearItem);
			}
		}

		for (int i = 1; i <= 10; ++i )
		{
			string teamId = string.Empty;
			// Every i from 1 to 10 has a case, so this default is always overwritten.
			FormationTypes formation = FormationTypes.Two_Three;
			switch (i)
			{
				case 1:
					{
						teamId = cStageCSV.team_id_01;
						formation = (FormationTypes)cStageCSV.formation_01;
						break;
					}
				case 2:
					{
						teamId = cStageCSV.team_id_02;
						formation = (FormationTypes)cStageCSV.formation_02;
						break;
					}
				case 3:
					{
						teamId = cStageCSV.team_id_03;
						formation = (FormationTypes)cStageCSV.formation_03;
						break;
					}
				case 4:
					{
						teamId = cStageCSV.team_id_04;
						formation = (FormationTypes)cStageCSV.formation_04;
						break;
					}
				case 5:
					{
						teamId = cStageCSV.team_id_05;
						formation = (FormationTypes)cStageCSV.formation_05;
						break;
					}
				case 6:
					{
						teamId = cStageCSV.team_id_06;
						formation = (FormationTypes)cStageCSV.formation_06;
						break;
					}
				case 7:
					{
						teamId = cStageCSV.team_id_07;
						formation = (FormationTypes)cStageCSV.formation_07;
						break;
					}
				case 8:
					{
						teamId = cStageCSV.team_id_08;
						formation = (FormationTypes)cStageCSV.formation_08;
						break;
					}
				case 9:
					{
						teamId = cStageCSV.team_id_09;
						formation = (FormationTypes)cStageCSV.formation_09;
						break;
					}
				case 10:
					{
						teamId = cStageCSV.team_id_10;
						formation = (FormationTypes)cStageCSV.formation_10;
						break;
					}
			}
			// A blank team id is skipped together with its formation, so teamId and formations
			// keep the same length and line up by index. With only slots 1 and 3 filled, both
			// lists hold two entries.
			if (teamId.Trim().Length > 0)
			{
				cStageTable.teamId.Add(int.Parse( teamId ));
				cStageTable.formations.Add(formation);
			}
				
		}
		// A blank max_team gives 1.
		cStageTable.maxTeam = cStageCSV.max_team.Trim().Length == 0 ? 1 : int.Parse(cStageCSV.max_team.Trim());

		cStageTable.mapId = cStageCSV.map_id;
		cStageTable.directionId = cStageCSV.direction_id;

		// Same slot rules as the clear rewards, reading the special columns into SpecialItem.
		for (int i = 1; i < 4; ++i)
		{
			string itemId = string.Empty;
			string itemCount = string.Empty;
			string itemProb = string.Empty;
			string itemKind = string.Empty;

			switch (i)
			{
				case 1:
					{
						itemId = cStageCSV.special_clear_item_01;
						itemCount = cStageCSV.special_clear_item_count_01;
						itemKind = cStageCSV.special_clear_kind_01;
						itemProb = cStageCSV.special_clear_item_prob_01;
						break;
					}
				case 2:
					{
						itemId = cStageCSV.special_clear_item_02;
						itemCount = cStageCSV.special_clear_item_count_02;
						itemKind = cStageCSV.special_clear_kind_02;
						itemProb = cStageCSV.special_clear_item_prob_02;
						break;
					}
				case 3:
					{
						itemId = cStageCSV.special_clear_item_03;
						itemCount = cStageCSV.special_clear_item_count_03;
						itemKind = cStageCSV.special_clear_kind_03;
						itemProb = cStageCSV.special_clear_item_prob_03;
						break;
					}
			}

			if (itemId != null && itemId.Trim().Length > 0
			 && itemCount != null && itemCount.Trim().Length > 0
			 && itemKind != null && itemKind.Trim().Length > 0
			 && itemProb != null && itemProb.Trim().Length > 0)
			{
				var clearItem = new global::PVEStageTable.StageClearItem();
				clearItem.Item.ObjectId = int.Parse(itemId);
				clearItem.Item.Amount = int.Parse(itemCount);
				clearItem.Item.Kind = int.Parse(itemKind);
				clearItem.Probability = float.Parse(itemProb);

				cStageTable.SpecialItem.Add(clearItem);
			}
		}

		cStageTable.maxPlayCount = cStageCSV.playcount;

		cStageTable.resetcost = cStageCSV.resetcost;
		cStageTable.addcost = cStageCSV.addcost;

		return cStageTable;
	}

	public ICollection<int> Keys
	{
		get
		{
			// Runs the inherited OnTheFly before dataTable is read.
			OnTheFly();

			return dataTable.Keys;
		}
	}

	/// <summary>
	/// The ids of the stages in one area, in key order.
	/// </summary>
	public List<int> GetStageIds(int idArea)
	{
		// Walks every key and keeps those whose idArea matches, then sorts them ascending; an area
		// with no stages gives an empty list.
		List<int> ids = new List<int>();
		foreach (int id in Keys)
		{
			if (dataTable[id].idArea == idArea)
				ids.Add(id);
		}
		ids.Sort();
		return ids;
	}

	public static PVEStageCSVRepository Instance
	{
		get { return Nested.instance; }
	}
	/// <summary>
	/// Created on first use of Instance; the private constructor keeps it the only instance.
	/// </summary>
	class Nested { static internal readonly PVEStageCSVRepository instance = new PVEStageCSVRepository(); }
}
