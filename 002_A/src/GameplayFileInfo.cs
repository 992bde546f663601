/*
 * Holds the NAME, NO and BYTE values of one gameplay file entry in the login reply's RawDataInfo
 * list.
 */
using Newtonsoft.Json;

public class GameplayFileInfo {
  public string NAME { get; set; }
  public int NO { get; set; }
  public int BYTE { get; set; }
}
