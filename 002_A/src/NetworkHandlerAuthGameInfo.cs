/*
 * Declares the JSON shape of a game info reply. RootObject wraps a Data payload holding inventory
 * and equipment lists, rune slot lists keyed by string, PVE stage records and area stars, growth
 * info and conquest entries. NetworkHandlerAuthGameInfo is not a BaseHandler and has no
 * HandleMessage.
 */
using Assets.GameClient.Script.Network.Handlers;
using VALMEBEX.Core.IO;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class NetworkHandlerAuthGameInfo  {
  public class Data {
    public List<GameData.InventoryItem> Inventory { get; set; }
    public List<GameData.EquipmentData> EquipmentInventory { get; set; }
    /// <summary>
    /// JSON object keys are always strings, so the rune map uses string keys even when they hold
    /// digits.
    /// </summary>
    public Dictionary<string, List<A.RuneSlotInfo>> RuneList { get; set; }
    public List<StageRecord> PVERecord { get; set; }
    public List<GameData.AreaStar> PVEAreaReward { get; set; }
    public A.GrowthLevelInfo ResearchInfo { get; set; }
    public List<A.ConquestInfo> ConquestList { get; set; }
  }

  public class RootObject : RootObjectBase {
    public Data Data { get; set; }
  }
}
