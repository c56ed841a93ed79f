/*
 * Switches a UI Text to Chinese when the static language is Chinese, or is Auto on a
 * Chinese-language system. Awake swaps in the text, font and size set in the inspector. The static
 * Translate looks strings up in a Chinese CSV that is loaded from Resources on first use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.Collections.Generic;

[RequireComponent(typeof(Text))]
public class Localization : MonoBehaviour {

	Text text;
	[TextArea(3,10)]
	public string 中文;
	public Font font;
    public int fontSize;

	[HideInInspector]static Dictionary<string,string> chineseDic = null;
	public static Dictionary<string,string> ChineseDic
	{
		get
		{
			if (chineseDic == null)
			{
				chineseDic = readCSV (Language.Chinese);
			}
			return chineseDic;
		}
	}

	public static Language language;

	void Awake () {
		text = GetComponent<Text> ();

		// Because && binds tighter than ||, this reads as (Auto and a Chinese system) or Chinese.
		// Empty text, a null font or a size of 0 keep the component's own values.
		if (language == Language.Auto && (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.Chinese) || language == Language.Chinese) {
            if(!string.IsNullOrEmpty (中文))
			    text.text = 中文;
			if (font != null)
				text.font = font;
            if (fontSize > 0)
                text.fontSize = fontSize;
		}
	}

	void Start () {
	}

	public static string Translate(string key)
	{
		if (language == Language.Auto && (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.Chinese) || language == Language.Chinese) {
			if (ChineseDic.ContainsKey (key))
				return ChineseDic [key];
			else
			{
				// The fallback ignores spaces and case, so "Lose " matches the key "lose". Keys
				// are scanned one by one, and an untranslated key is returned unchanged.
				foreach (var k in ChineseDic.Keys) {
					var tempK = k.Replace (" ", string.Empty).ToLower ();
					var tempKey = key.Replace (" ", string.Empty).ToLower ();

					if (tempK.Equals (tempKey)) {
						return ChineseDic [k];
					} 
					
				}
				Debug.LogWarning ("Chinese.csv文件不存在中文翻译:" + key);
			}
		}
		return key;
	}

	private static Dictionary<string,string> readCSV(Language yu)
	{
		Dictionary<string,string> dic = new Dictionary<string,string>();
		// The resource name is the enum member's name, so Language.Chinese loads "Chinese". A
		// missing asset gives an empty dictionary, which is cached like any other.
		var textAsset = Resources.Load<TextAsset> (yu.ToString());

		if (textAsset == null) {
			Debug.LogError ("不存在路径:" + yu);
			return dic;
		}

		// Rows must be separated by CRLF. Each row's first two comma-separated fields are
		// unescaped into key and value, so a value cannot contain a comma, and a later duplicate
		// key wins.
		string[] lines = textAsset.text.Split (new string[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);

		foreach (var value in lines) {
			string[] kv = value.Split (new char[]{ ',' });
			var key = Regex.Unescape (kv [0]);
			var destValue = Regex.Unescape (kv [1]);

			dic [key] = destValue;
		}

		return dic;
	}

}
