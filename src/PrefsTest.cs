/*
 * Stores generic lists and dictionaries in PlayerPrefs by turning them into BinaryFormatter bytes
 * and saving those as a Base64 string under a key. Loading reverses these steps and returns an
 * empty collection when the key is absent. PrefsTest uses this on Start to load the string list
 * stored under "prefsList" and show its count in a TextMesh. Its Write method appends 10000
 * entries and saves the list back under the same key.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
 
public static class PlayerPrefsUtility
{
    /// <summary>
    /// リストをセーブする
    /// </summary>
    public static void SaveList<T>(string key, List<T> value)
    {
        // The saved string holds a List<T>, so loading must use the same T; Deserialize casts the
        // result, and a different element type fails that cast with an InvalidCastException.
        string str = Serialize<List<T>>(value);
 
        PlayerPrefs.SetString(key, str);
    }
 
    /// <summary>
    /// 辞書をセーブする
    /// </summary>
    public static void SaveDict<Key, Value>(string key, Dictionary<Key, Value> value)
    {
        string str = Serialize<Dictionary<Key, Value>>(value);
 
        PlayerPrefs.SetString(key, str);
    }
 
    /// <summary>
    /// リストをロードする
    /// </summary>
    public static List<T> LoadList<T>(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string str = PlayerPrefs.GetString(key);
            return Deserialize<List<T>>(str);
        }
        // A missing key gives a new empty list, never null, so callers can read Count at once.
        return new List<T>();
    }
 
    /// <summary>
    /// 辞書をロードする
    /// </summary>
    public static Dictionary<Key, Value> LoadDict<Key, Value>(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string str = PlayerPrefs.GetString(key);
            return Deserialize<Dictionary<Key, Value>>(str);
        }
        return new Dictionary<Key, Value>();
    }
 
    /// <summary>
    /// バイナリに変換して文字列に変換
    /// </summary>
    static string Serialize<T>(T obj)
    {
        BinaryFormatter oBF = new BinaryFormatter();
        MemoryStream oMS = new MemoryStream();
 
        oBF.Serialize(oMS, obj);
        // PlayerPrefs stores text, so the binary bytes are Base64-encoded into ASCII characters
        // before saving.
        return System.Convert.ToBase64String(oMS.GetBuffer());
    }
 
    /// <summary>
    /// 文字列からインスタンスを生成
    /// </summary>
    static T Deserialize<T>(string str)
    {
        BinaryFormatter oBF = new BinaryFormatter();
        MemoryStream oMS = new MemoryStream(System.Convert.FromBase64String(str));
 
        // The stream is rebuilt from the decoded Base64 bytes, so a string not written by
        // Serialize fails in FromBase64String or in Deserialize.
        return (T)oBF.Deserialize(oMS);
    }
}
 
public class PrefsTest : MonoBehaviour
{
    [SerializeField]
    TextMesh log;
 
    [SerializeField]
    List<string> prefsList = new List<string>();
 
    void Start()
    {
        Read();
    }
 
    void Read()
    {
        log.text = "取得中...";
 
        // プレファレンスからリストを読み込み
        prefsList = PlayerPrefsUtility.LoadList<string>("prefsList");
 
        log.text = "Count:" + prefsList.Count;
    }
 
    void Write()
    {
        log.text = "書き込み中...";

        // Each call adds 10000 copies of "Test", so a list loaded with 0 entries is saved with
        // 10000, and with 20000 after a second call.
        for(int i = 0; i < 10000; i++){

            prefsList.Add("Test");
        }
 
        HashSet<string> set = new HashSet<string>();        
        for(int i = 0;i < prefsList.Count; i++){
            
            set.Add(prefsList[i]);
        }

        set.Contains(string.Empty);
        
        // プレファレンスにリストを保存
        PlayerPrefsUtility.SaveList<string>("prefsList", prefsList);
 
        log.text = "Count:" + prefsList.Count;
	}
}
