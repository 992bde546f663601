/*
 * Declares the JSON shape of a raw data reply, whose Data holds each entry as an untyped JObject.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;


public class NetworkHandlerAuthRawData {
  public class RawData {
    public string NAME { get; set; }
    public int NO { get; set; }
    public string DATA { get; set; }
  }

  public class Data {
    /// <summary>
    /// Because entries stay as JObject, each one can be read field by field or converted with
    /// ToObject&lt;RawData&gt;().
    /// </summary>
    public List<JObject> RawData { get; set; }
  }

  public class RootObject : RootObjectBase {
    public Data Data { get; set; }
  }
}
