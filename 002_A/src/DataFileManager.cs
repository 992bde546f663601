using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using System.Collections.Generic;

//this class is a singleton
public class DataFileManager: SingletonAsComponent<DataFileManager>
{
    /// <summary>
    /// Maps each stored gameplay file name to the version last saved for it; this is what
    /// SaveVersionInfo writes to the manifest.
    /// </summary>
    private Dictionary<string, int> fileToVersionDict = new Dictionary<string, int>();

    public string DBUrl          { get; set; }                       //Path for csvdb.db from server
    public string DBCRC          { get; set; }                       //the crc checksum for csvdb.db
    public IList<GameplayFileInfo> NewRDMFileList { get; set; }      //gameplay files that still need to be downloaded
    public string RawDataJsonString { get; set; }
    private int rawFileDownloadIndex;
    private int rawFileDownloadLength;
    private int maxBytes;
    private string dataDownloadURL;

    void Awake()
    {
        NewRDMFileList = new List<GameplayFileInfo>();
        rawFileDownloadIndex = 0;
        rawFileDownloadLength = 0;
        // Byte budget for one download request; a batch stops adding files once the summed BYTE
        // reaches this.
        maxBytes = 300000;
    }

    public static DataFileManager Instance
    {
        get { return SingletonAsComponent<DataFileManager>._Instance; }
    }

    public IDictionary<string, int> CurrentVersionDict
    {
        get { return fileToVersionDict; }
    }

    /// <summary>
    /// Saves the version manifest file holding the server url and the version of every stored gameplay file.
    /// </summary>
    public void SaveVersionInfo()
    {
        // One slot per stored file plus one for the leading "url;" line, so the array is exactly
        // filled.
        string[] lines = new string[fileToVersionDict.Count + 1];
        string path = Path.Combine(Application.persistentDataPath, "version.txt");
        int index = 0;

        // The url line records which server the local files came from; CompareVersion wipes local
        // files when it differs.
        lines[0] = "url;" + CommunicationManager.Instance.url;
        index++;
        foreach (string fileName in fileToVersionDict.Keys)
        {
            string line = fileName + ";" + fileToVersionDict[fileName];
            lines[index] = line;
            index++;
        }

        File.WriteAllLines(path, lines);
    }

    /// <summary>
    /// Loads the version manifest file that includes the versions of the stored gameplay files.
    /// </summary>
    /// <returns>true if the manifest file exists</returns>
    public bool LoadVersionInfo()
    {
        // Cleared first so a missing manifest leaves an empty dictionary, making every file look
        // out of date.
        fileToVersionDict.Clear();
        string path = Path.Combine(Application.persistentDataPath, "version.txt");
        if (File.Exists(path))
        {
            string[] lines = File.ReadAllLines(path);
            foreach (string line in lines)
            {
                // Each line is "name;value"; a line without a ';' throws on strs[1], and a
                // non-numeric version throws in int.Parse.
                string[] strs = line.Split(';');
                string fileName = strs[0];
                if (fileName == "url")
                {
                    dataDownloadURL = strs[1];
                }
                else
                {
                    int version = int.Parse(strs[1]);
                    // Add throws on a duplicate file name in the manifest.
                    fileToVersionDict.Add(fileName, version);
                }
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares the versions of the manifest file and the game files, and returns the files that need to be updated.
    /// </summary>
    /// <param name="cVersionInfoDic"></param>
    /// <returns></returns>
    public List<GameplayFileInfo> CompareVersion(Dictionary<string, GameplayFileInfo> cVersionInfoDic)
    {
        //check if the server has been changed, if so, delete local files so that new files are downloaded
        if (CommunicationManager.Instance.url != dataDownloadURL)
        {
            // Every file in the persistent data folder is deleted except those whose path contains
            // one of the four names below, including version.txt itself.
            string[] strs = Directory.GetFiles(Application.persistentDataPath);
            for (int i = 0; i < strs.Length; i++)
            {
                if (strs[i].Contains("server.txt") == true || strs[i].Contains("account.txt") == true || strs[i].Contains("battle_simulator.txt") == true || strs[i].Contains("csvdb.db") == true)
                {
                    continue;
                }

                File.Delete(strs[i]);
            }
        }

        var needUpdateFiles = new List<GameplayFileInfo>();
        foreach(string newFileName in cVersionInfoDic.Keys)
        {
            // A changed server url marks every file for download, even ones whose version matches.
            if (CommunicationManager.Instance.url != dataDownloadURL || !fileToVersionDict.ContainsKey(newFileName) || fileToVersionDict[newFileName] < cVersionInfoDic[newFileName].NO)
            {
                needUpdateFiles.Add(cVersionInfoDic[newFileName]);
            }
        }
        return needUpdateFiles;
    }

    /// <summary>
    /// Saves the gameplay data file.
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="version"></param>
    /// <param name="content"></param>
    public void SaveGameplayDataFile(string fileName, int version, string content)
    {
        if (fileToVersionDict.ContainsKey(fileName))
            fileToVersionDict[fileName] = version;
        else
            fileToVersionDict.Add(fileName, version);

        string path = Path.Combine(Application.persistentDataPath, fileName);
        File.WriteAllText(path, content);
    }

    /// <summary>
    /// Check if the raw file is the last one to be download.
    /// </summary>
    /// <returns>true if current index plus download length is larger than the number of raw file that needs to be downloaded</returns>
    public bool IsRawFileLastDownload()
    {
        // Also true when nothing is queued, since an empty list has Count 0.
        return ((rawFileDownloadIndex + rawFileDownloadLength) >= NewRDMFileList.Count);
    }

    /// <summary>
    /// Once a batch of files has been downloaded, increases the download index by the number of downloaded files.
    /// </summary>
    public void IncreaseRawDataIndex()
    {
        // Call only after GetRawDataDownloadJsonString, which sets the batch length this adds.
        rawFileDownloadIndex += rawFileDownloadLength;
    }

    /// <summary>
    /// Creates the download request that includes the file numbers that need to be downloaded from the server.
    /// </summary>
    /// <returns></returns>
    public string GetRawDataDownloadJsonString()
    {
        // Reset so a returned empty string leaves IncreaseRawDataIndex adding zero.
        rawFileDownloadLength = 0;
        int bytes = 0;
        int rawFileDownloadEndIndex = rawFileDownloadIndex;
        List<string> strs = new List<string>();
        if (rawFileDownloadEndIndex >= NewRDMFileList.Count)
        {
            return string.Empty;
        }
        // do-while always takes at least one file, so a single file larger than maxBytes still
        // goes out alone.
        do
        {
            strs.Add(NewRDMFileList[rawFileDownloadEndIndex].NO.ToString());
            bytes += NewRDMFileList[rawFileDownloadEndIndex].BYTE;
            rawFileDownloadLength++;
            rawFileDownloadEndIndex++;
        }
        while (rawFileDownloadEndIndex < NewRDMFileList.Count && bytes < maxBytes);

        if (strs.Count == 0)
        {
            return string.Empty;
        }
        // The request body is {"l":"3,7,12"}, the comma-joined NO values of the batch.
        JObject jsonObject = new JObject(new JProperty("l", string.Join(",", strs.ToArray())));
        return jsonObject.ToString(Formatting.None);
    }

    /// <summary>
    /// Loads the gameplay data saved under rootPath: opens the table database (csvdb.db) that the
    /// repositories read on the fly, and reads the gameplay files that fill their repositories
    /// directly (named after their row class, e.g. "SpecterChaseCSV.csv") and the reserved words.
    /// </summary>
    /// <returns>false when the table database is missing.</returns>
    public bool LoadGameplayData(string rootPath)
    {
        string dbPath = Path.Combine(rootPath, GlobalConstants.DBFileName);
        if (!File.Exists(dbPath))
        {
            Debug.LogError("gameplay database not found: " + dbPath);
            return false;
        }
        Battle.SqliteStore.Instance.Open(dbPath);
        // The language chosen in the options (a restart takes it): the UI texts are read through its locale table.
        DSLocaleManager.Instance.ReadLocalizeScheme();
        DSLocaleManager.LocalizeScheme texts = DSLocaleManager.Instance.FindLocalizeScheme(typeof(UITextCSV).Name);
        if (texts != null)
            GameData.UITextRepository.Instance.SetLocaleInfo(DSLocaleManager.Instance.GetLocaleSuffix(), texts.localfile, texts.columns);

        LoadGameplayFile(rootPath, typeof(EventDropCSV), EventDropCSVRepository.Instance.Load);
        LoadGameplayFile(rootPath, typeof(PlatformAchievementCSV), PlatformAchievementCSVRepository.Instance.Load);
        LoadGameplayFile(rootPath, typeof(SelectTicketCSV), SelectTicketCSVRepository.Instance.Load);
        LoadGameplayFile(rootPath, typeof(SpecterChaseCSV), SpecterChaseCSVRepository.Instance.Load);
        LoadGameplayFile(rootPath, typeof(SpecterChaseEnemyGroupCSV), SpecterChaseEnemyGroupTableRepository.Instance.Load);

        if (File.Exists(Path.Combine(rootPath, "reserved_kr.csv")))
            ReservedWordRepository.Instance.Load(rootPath);
        return true;
    }

    private static void LoadGameplayFile(string rootPath, Type rowType, Action<string> load)
    {
        string filePath = Path.Combine(rootPath, rowType.Name + ".csv");
        if (File.Exists(filePath))
            load(filePath);
    }
}
