/*
 * Builds JSON image-target lists for letter and word cards and writes each one to a file under
 * Application.dataPath, but only when that file is missing. Each create method fills a ConfigList
 * with one CardConfig per letter or word, pairing a display name with a relative image path. It
 * serializes the list with LitJson's JsonMapper and then calls LoadFile: an existing file is only
 * logged, while the "error" result for a missing file leads to createORwriteConfigFile and a
 * re-read that logs what was written. The two word-list methods read _whiteListWord, which Start
 * fills from MWDefine.getAllWords, so they must run after Start.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// One entry in a serialized target list; JsonMapper writes its image path and name properties as
/// JSON fields.
/// </summary>
public class CardConfig {
	public string image { get; set; }
	public string name { get; set; }
};

public class JsonUtil : MonoBehaviour {

	Dictionary<int, string> _dictSlotWord = new Dictionary<int, string>();

	/// <summary>
	/// Holds every word from every list that MWDefine.getAllWords returns, in enumeration order and
	/// with duplicates kept; it stays empty until Start runs.
	/// </summary>
	List<string> _whiteListWord = new List<string> ();

	void Start () {
		initWhiteListWord ();
	}

	/// <summary>
	/// Maps a letter to its MWDefine.arrWordsEx entry by the first character's distance from 'A':
	/// "C" gives 67 - 65 = 2. Only uppercase A to Z land on indexes 0 to 25, and any further
	/// characters in the string are ignored.
	/// </summary>
	string getWordByLetter(string letter) {
		int dis = System.Convert.ToInt32 (letter [0]) - System.Convert.ToInt32 ('A');
		return MWDefine.arrWordsEx [dis];
	}

	/// <summary>
	/// Names each of the 26 cards after the word for its letter and points it at
	/// Flipped/&lt;letter&gt;_bg_flipped.png. It writes targets_flipped.json, the same file
	/// createLetterImageTargetConfig uses, so whichever runs first creates the file and the other
	/// only logs its existing content.
	/// </summary>
	public void createWordImageTargetConfig() {
		string[] letters = new string[]{ "A", "B", "C", "D", "E", "F", "G", "H", "I", "J","K","L","M","N","O","P","Q","R","S","T","U","V","W","X","Y","Z"};
		ConfigList config = new ConfigList ();
		config.images = new List<CardConfig> ();
		foreach(string key in letters) {
			CardConfig card = new CardConfig ();
			string word = getWordByLetter (key);
			card.name = word;
			card.image = "Flipped/" + key.ToLower () + "_bg_flipped.png";
			config.images.Add (card);
		}
			
		string json = JsonMapper.ToJson(config);

		string path1 = Application.dataPath;
		string filename1 = "targets_flipped.json";
		string str1 = LoadFile (path1, filename1);
		// LoadFile returns the literal "error" only for a missing file, so an existing file is
		// never rewritten here, even an empty one, for which LoadFile returns null.
		if (str1 != "error") {
			Debug.LogError ("read:" + str1);
		} else {
			createORwriteConfigFile (path1, filename1, json);
			string str2 = LoadFile (path1, filename1);
			Debug.Log ("create:" + str2);
		}
	}

	/// <summary>
	/// Follows the same flow as createWordImageTargetConfig, but each card is named with the
	/// uppercase letter itself and points at the .jpg flipped image.
	/// </summary>
	public void createLetterImageTargetConfig() {
		string[] letters = new string[]{ "A", "B", "C", "D", "E", "F", "G", "H", "I", "J","K","L","M","N","O","P","Q","R","S","T","U","V","W","X","Y","Z"};
		ConfigList config = new ConfigList ();
		config.images = new List<CardConfig> ();
		foreach(string key in letters) {
			CardConfig card = new CardConfig ();
			card.name = key;
			card.image = "Flipped/" + key.ToLower () + "_flipped.jpg";
			config.images.Add (card);
		}

		string json = JsonMapper.ToJson(config);
		string path1 = Application.dataPath;
		string filename1 = "targets_flipped.json";
		string str1 = LoadFile (path1, filename1);

		if (str1 != "error") {
			Debug.LogError ("read:" + str1);
		} else {
			createORwriteConfigFile (path1, filename1, json);
			string str2 = LoadFile (path1, filename1);
			Debug.Log ("create:" + str2);
		}
	}

	/// <summary>
	/// Names lowercase letters as themselves, each pointing at LowerLetter/&lt;letter&gt;.jpg, and
	/// writes them to targets_lower.json.
	/// </summary>
	public void createLowerLetterImageTargetConfig() {
		string[] letters = new string[]{ "a", "b", "c", "d", "e", "f", "g", "h", "i", "j","k","l","m","n","o","p","q","r","s","t","u","v","w","x","y","z"};
		ConfigList config = new ConfigList ();
		config.images = new List<CardConfig> ();
		foreach(string key in letters) {
			CardConfig card = new CardConfig ();
			card.name = key;
			card.image = "LowerLetter/" + key.ToLower () + ".jpg";
			config.images.Add (card);
		}

		string json = JsonMapper.ToJson(config);

		string path1 = Application.dataPath;
		string filename1 = "targets_lower.json";
		string str1 = LoadFile (path1, filename1);
		if (str1 != "error") {
			Debug.LogError ("read:" + str1);
		} else {
			createORwriteConfigFile (path1, filename1, json);
			string str2 = LoadFile (path1, filename1);
			Debug.Log ("create:" + str2);
		}
	}

	/// <summary>
	/// Writes the lowercase flipped variant to targets_lower_flipped.json; ToLower leaves these
	/// letters unchanged because they are already lowercase.
	/// </summary>
	public void createLowerLetterFlipped() {
		string[] letters = new string[]{ "a", "b", "c", "d", "e", "f", "g", "h", "i", "j","k","l","m","n","o","p","q","r","s","t","u","v","w","x","y","z"};
		ConfigList config = new ConfigList ();
		config.images = new List<CardConfig> ();
		foreach(string key in letters) {
			CardConfig card = new CardConfig ();
			card.name = key;
			card.image = "Flipped/Lower/" + key.ToLower () + "_flipped.jpg";
			config.images.Add (card);
		}
		string json = JsonMapper.ToJson(config);

		string path1 = Application.dataPath;
		string filename1 = "targets_lower_flipped.json";
		string str1 = LoadFile (path1, filename1);
		if (str1 != "error") {
			Debug.LogError ("read:" + str1);
		} else {
			createORwriteConfigFile (path1, filename1, json);
			string str2 = LoadFile (path1, filename1);
			Debug.Log ("create:" + str2);
		}
	}

	/// <summary>
	/// Makes one card per white-listed word, named through MWDefine.wordEx and pointing at
	/// Flipped/&lt;word&gt;_flipped.jpg. If this runs before Start, the list is empty and an empty
	/// images array is written.
	/// </summary>
	public void flippedConfigToJson() {

		ConfigList config = new ConfigList ();
		config.images = new List<CardConfig> ();
		foreach(string key in _whiteListWord) {
			CardConfig card = new CardConfig ();
			card.name = MWDefine.wordEx(key);
			card.image = "Flipped/" + key + "_flipped.jpg";
			config.images.Add (card);
		}

		string json = JsonMapper.ToJson(config);

		string path1 = Application.dataPath;
		string filename1 = "word_targets_flipped.json";
		string str1 = LoadFile (path1, filename1);
		if (str1 != "error") {
			Debug.LogError ("read:" + str1);
		} else {
			createORwriteConfigFile (path1, filename1, json);
			string str2 = LoadFile (path1, filename1);
			Debug.Log ("create:" + str2);
		}
	}

	/// <summary>
	/// Works like flippedConfigToJson but uses Word/&lt;word&gt;.jpg images and writes to
	/// word_targets.json.
	/// </summary>
	public void configToJson() {

		ConfigList config = new ConfigList ();
		config.images = new List<CardConfig> ();
		foreach(string key in _whiteListWord) {
			CardConfig card = new CardConfig ();
			card.name = MWDefine.wordEx(key);
			card.image = "Word/" + key + ".jpg";
			config.images.Add (card);
		}

		string json = JsonMapper.ToJson(config);

		string path1 = Application.dataPath;
		string filename1 = "word_targets.json";
		string str1 = LoadFile (path1, filename1);
		if (str1 != "error") {
			Debug.LogError ("read:" + str1);
		} else {
			createORwriteConfigFile (path1, filename1, json);
			string str2 = LoadFile (path1, filename1);
			Debug.Log ("create:" + str2);
		}
	}

	/// <summary>
	/// Flattens the dictionary's lists into _whiteListWord; calling it again appends a second copy
	/// of every word.
	/// </summary>
	void initWhiteListWord() {
		Dictionary<string, List<string>> dictAllWords = MWDefine.getAllWords ();
		foreach(KeyValuePair<string, List<string>> pair in dictAllWords){
			for (int i = 0; i < pair.Value.Count; ++i) {
				_whiteListWord.Add (pair.Value[i]);
			}
		}

		Debug.Log ("List count : " + _whiteListWord.Count);
	}

	void createORwriteConfigFile(string path, string name, string info)
    {
        //文件流信息
        StreamWriter sw;
        // Joins the path with "//" and creates the file if absent or appends to it otherwise,
        // though the create methods only reach this after LoadFile has reported the file missing.
        FileInfo t = new FileInfo(path + "//" + name);
        if (!t.Exists)
        {
            //如果此文件不存在则创建
            sw = t.CreateText();
        }
        else
        {
            //如果此文件存在则打开
            sw = t.AppendText();
        }
        //以行的形式写入信息
        sw.WriteLine(info);
        //关闭流
        sw.Close();
        //销毁流
        sw.Dispose();
    }

	void DeleteFile(string path, string name) {
		File.Delete (path + "//" + name);
	}

    /// <summary>
    /// Returns the sentinel "error" for a missing file; otherwise it returns only the first line,
    /// or null for an empty file. The loop breaks on its first pass, so line keeps that first line.
    /// Because createORwriteConfigFile writes the JSON with a single WriteLine, the logged line is
    /// the whole document whenever the JSON has no line breaks of its own.
    /// </summary>
    string LoadFile(string path,string name)
    {
        //使用流的形式读取
		FileInfo t = new FileInfo (path + "//" + name);
		if (!t.Exists) {
			return "error";
		}
		StreamReader sr = null;

		sr = File.OpenText(path + "//" + name);
        string line;
        while ((line = sr.ReadLine()) != null)
        {
            break;
        }
        sr.Close();
        sr.Dispose();
        return line;
    }

}
