/*
 * Script events loaded from a JSON resource become display lines, and each {name} placeholder in
 * them is replaced from a table of string variables. Init or ForceInit must run first. It fills
 * the variables, reads the "scripts" TextAsset into events keyed by event name, and then has every
 * event check its names and placeholders. After that, OnEvent and OnEventWithCond look up an
 * event, which passes its text table back to BuildText. Each line that BuildText picks goes
 * through Render, and RenderVariable supplies the value for each placeholder. ScriptEvent is the
 * JSON-mapped form of one event.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using LitJson;

/**
 * {変数}を置き換えます
 * 効果的なスクリプトテキストを作るためのスクリプトマネージャです。
 * 詳しくは大元のJsonを見てください。
 */
public static class ScriptsManager {
    // {}をレンダリングする正規表現
    private static Regex RENDERER = new System.Text.RegularExpressions.Regex("\\{([^\\}]+)\\}");
    /// <summary>
    /// The evaluator is built once and reused by every Render call. Group 1 of a match is the text
    /// inside the braces, so "{playerName}" yields "playerName".
    /// </summary>
    private static MatchEvaluator ME = new MatchEvaluator(RenderVariable);
    private static object locko = new object();
    /// <summary>
    /// The flag is set only after InternalInit returns without throwing, so a failed load leaves it
    /// false and the next Init starts over.
    /// </summary>
    private static bool inited = false;

// イベントに設定された変数名が定義されているのか
// scripts.json が正しいかチェックを行うために利用する変数など
    private static Dictionary<string, string> variables = new Dictionary<string, string>();

// イベント名 => スクリプト(スクリプトは、複数の行持つ構造)
    private static Dictionary<string, ScriptEvent> events = new Dictionary<string, ScriptEvent>();

    private static void DebugShow(string TXT) {
    }

    /**
     * 環境に依存する変数を設定する
     */
    public static void ForceInit(bool strictly = true) {
        // The tables are cleared and the flag reset under the lock. Init then takes the lock again
        // and loads everything from scratch.
        lock (locko) {
            if (inited) {
                DebugShow("スクリプト定義ファイルの初期化はされいましたが強制初期化します");
            }
            variables.Clear();
            events.Clear();
            inited = false;
        }
        Init(strictly);
    }

    /**
     * 環境に依存する変数を設定する
     */
    public static void Init(bool strictly = true) {

        // This check outside the lock skips locking once loading is done. The second check inside
        // the lock stops two callers that both passed this one from loading twice.
        if (inited) {
            DebugShow("スクリプト定義ファイルの初期化はすでに完了しています(1)");
            return;
        }

        lock (locko) {
            if (inited) {
                DebugShow("スクリプト定義ファイルの初期化はすでに完了しています(2)");
                return;
            }
            DebugShow("スクリプト定義ファイルの初期化を開始します");
            InternalInit(strictly);
            DebugShow("スクリプト定義ファイルの初期化が完了しました");
            inited = true;
        }
    }

    /**
     * 全エベントに対して整合性を確認する
     */
    public static void Verify(bool strictly) {
        DebugShow("スクリプト定義ファイルの検証を行います");
        // Events are checked in dictionary order, and the first one that throws ends verification.
        foreach (KeyValuePair<string, ScriptEvent> p in events) {
            p.Value.Verify(strictly);
        }
        DebugShow("スクリプト定義ファイルの検証に成功しました");
    }

    /**
     * テキスト部分だけ検証する
     */
    public static void VerifyText(string[][] text, bool strictly = true) {
        foreach (string[] line in text) {
            foreach (string line2 in line) {
                // A pair of empty braces "{}" is not matched, because the pattern needs at least
                // one character between them.
                MatchCollection matches = RENDERER.Matches(line2);
                foreach (Match match in matches) {
                    string value = match.Groups[1].Value;
                    // {変数}が変数名の仕様に則しているか
                    if (!Regex.IsMatch(value, "^[A-Za-z0-9_]+$")) {
                        throw new Exception("スクリプト定義ファイル '" +
                                             line2 + "'の変数'" + value + "'は変数名の仕様に違反しています");
                    }
                    // 変数が存在するかチェック
                    if (strictly && !variables.ContainsKey(value)) {
                        throw new Exception("スクリプト定義ファイル '" +
                                             line2 + "'の変数'" + value + "'は定義されていない変数です");
                    }
                }
            }
        }
    }

    /**
     * スクリプト定義ファイルが正しく作成されているか確認し
     * 表示用のスクリプトのコレクションにオブジェクトへ変換します
     * 内部データベースを初期化します。
     */
    private static void InternalInit(bool strictly) {
        // A load that failed part way left its entries behind, so both tables are emptied first.
        variables.Clear();
        events.Clear();

        // Variables are registered before Load and Verify so that strict checking can find them.
        // Both tables have just been cleared, so SetVariable's Add cannot hit a duplicate here.
        ScriptsManager.SetVariable("playerName", "鈴木");
        ScriptsManager.SetVariable("enemyName", "佐藤");
        ScriptsManager.SetVariable("enemyName1", "杣");
        ScriptsManager.SetVariable("enemyName2", "山本");
        ScriptsManager.SetVariable("enemyName3", "渡邊");
        ScriptsManager.SetVariable("enemyName4", "伊藤");
        ScriptsManager.SetVariable("enemyName5", "田中");
        ScriptsManager.SetVariable("enemyName6", "佐藤");
        ScriptsManager.SetVariable("enemyName7", "高橋");
        ScriptsManager.SetVariable("messengerName", "田中");

        Load();

        Verify(strictly); // 最悪ここが重い可能性も..
    }

    /**
     * Resources/scripts からスクリプト定義情報を読み出す
     * スクリプト定義情報はイベント情報のリストである
     */
    private static void Load() {
        // If no TextAsset named "scripts" exists, the cast gives null. Reading script.text inside
        // the try then throws, and that is reported as a broken file as well.
        TextAsset script = Resources.Load ("scripts") as TextAsset;

        ScriptEvent[] ses;

        try {
            // The resource must hold a JSON array of event objects whose fields match ScriptEvent.
            ses = JsonMapper.ToObject<ScriptEvent[]>(script.text);
        } catch (Exception x) {
            Debug.Log (script);
            throw new Exception ("スクリプト定義ファイルが破損しています\n", x);
        }

        foreach (ScriptEvent se in ses) {
            // A repeated event name stops the load before Verify runs.
            if (events.ContainsKey (se.name)) {
                throw new Exception ("スクリプト定義ファイルで、イベント '" + se.name + "'が重複しています");
            }

            events.Add (se.name, se);
            
            DebugShow ("スクリプト定義ファイルからイベント '" + se.name + "'を読み込みました");
        }
    }

    /**
     * データフォルダ内のテキストファイルをUTF-8で読み込む
     */
    private static string LoadJson(string name) {
        // The file is read as UTF-8 from beside Application.dataPath, not through Resources.
        // Disposing the reader also closes the stream.
        FileStream stream = new FileInfo (Application.dataPath + "/" + name).OpenRead ();
        string str;
        using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8))
        {
            str = reader.ReadToEnd();
        }
        return str;
    }
	
    /**
     * 変数の登録
     */
    public static void SetVariable(string name, string value) {
        DebugShow ("SetVariable:"+name+"=>"+value);
        // Dictionary.Add throws on a name that is already set, so a value cannot be replaced
        // without clearing the table through ForceInit.
        variables.Add (name, value);
    }

    /**
     * イベントが発生
     */
    public static void OnEvent(string eventname, List<string> scripts) {
        // An unknown event name throws; there is no fallback text.
        if (!events.ContainsKey(eventname)) {
            throw new Exception("スクリプト定義ファイルにイベント'" + eventname + "'は定義されていません");
        }
        ScriptEvent se = events[eventname];
        se.BuildText(scripts);
    }

    /**
     * イベントが発生
     */
    public static void OnEventWithCond(string eventname, List<string> scripts, int cond) {
        if (!events.ContainsKey(eventname)) {
            throw new Exception("スクリプト定義ファイルにイベント'" + eventname + "'は定義されていません");
        }
        ScriptEvent se = events[eventname];
        se.BuildTextWithCond(scripts, cond);
    }

    /**
     * テキストタイプによって
     * テキストを作る
     */
    
    /// 各パネルにスクリプトの追加
    public static void BuildText(List<string> scripts, string[][] text, TextType text_type) {
        // Serial picks one row at random and adds every line in it, in order. Parallel adds one
        // random line from each row. For example, with text [[a,b],[c]], serial adds "a","b" or
        // just "c", while parallel adds "a" or "b" and then "c". Random.Range with ints excludes
        // its upper bound. Any other TextType adds nothing.
        switch(text_type) {
        case TextType.serial:
                /// 面ごとに、ランダムにスクリプトの追加
            foreach(string m in text[UnityEngine.Random.Range(0,text.Length)]) {
                scripts.Add (Render (m));
            }
            break;

            /// パネルごとに各一つのスクリプトの追加
        case TextType.parallel:
            foreach(string[] m in text) {
                scripts.Add(Render(m[UnityEngine.Random.Range(0,m.Length)]));
            }
            break;
        }
    }
	
	public static string Render(string s) {
        // Replace calls RenderVariable once for each placeholder match and splices in the string
        // it returns.
        return RENDERER.Replace(s, ME);
    }

	// {変数}を置き換える
	private static string RenderVariable(Match m) {
		string name = m.Groups[1].Value;
		
		// A missing variable throws, and the message lists every defined name and value to help
		// trace the bad placeholder.
		if (!variables.ContainsKey (name)) {
			string text = "スクリプト用jsonで利用されている変数'"+ name +"'は定義されていません\n";
			text += "定義されている変数:\n";
			foreach (KeyValuePair<string, string> p in variables) {
				text += p.Key + "=>" + p.Value + "\n";
			}
			throw new Exception(text);
		}
		
		string value = variables[name];
		return value;
	}


}
	
/**
 * 　スクリプトのイベント１つ
 * 　textを運用して表示する
 * 　conditionsを元に条件付きのスクリプトを表示することができる
 */
[Serializable]
public sealed class ScriptEvent {

    // イベント名
    public string name;
    // 無条件のスクリプトを登録できる
    public string[][] text;

    /// <summary>
    /// The text_type property below converts between the JSON string and this field. NonSerialized
    /// keeps Unity from serializing the field.
    /// </summary>
    [NonSerialized]
    private TextType _text_type;

    // 条件判定OKのときのスクリプト
    public ScriptCondition[] conditions;

    // モデル結合用にJson文字列と相互変換をする
    public string text_type
    {
        get { return TextTypeMeta.ToString(_text_type); }
        set { _text_type = TextTypeMeta.ToTextType(value); }
    }

    public ScriptEvent() {
    }

    public void DebugShow(string TXT) {
    }

    public void BuildText(List<string> scripts){
        ScriptsManager.BuildText (scripts, this.text, this._text_type);
    }

    public void BuildTextWithCond(List<string> scripts, int param){
        // The first condition whose BuildTextIf returns true ends the event, and later conditions
        // are not tried. An event with text alone has no conditions to try.
        foreach (ScriptCondition scond in this.conditions ?? new ScriptCondition[0]) {
            // The same param is offered to each condition in array order.
            if(scond.BuildTextIf(scripts, param)) {
                return;
            }
        }
        // If no condition matched and there is no plain text, nothing is added to scripts.
        if(this.text != null) {
            this.BuildText(scripts);
        }
    }

    /**
     * イベントの整合性を確認する
     */
    public void Verify(bool strictly) {
        DebugShow("スクリプト定義ファイルのイベント'" + name + "'の検証を行います");

        // nameが存在するかチェック
        if (name == null) {
            throw new Exception("スクリプト定義ファイルでイベント名が定義されていないものがあります");
        }
        // Event names follow the same letters, digits and underscore rule as variable names.
        if (!Regex.IsMatch(name, "^[A-Za-z0-9_]+$")) {
            throw new Exception("スクリプト定義ファイルのイベント'" + name + "'ですが、名前は英数字アンダーバーで定義してください");
        }

        // textまたはconditionsが存在するかチェック
        if (text == null && conditions == null) {
            // An event needs text, conditions or both, because BuildTextWithCond would otherwise
            // have nothing to produce.
            throw new Exception("スクリプト定義ファイルのイベント'" + name + "'は、textまたはconditionsを定義してください");
        }

        // テキスト部分をチェック
        if (text != null) {
            ScriptsManager.VerifyText(text, strictly);
        }

        // 条件部分をチェック
        if (conditions != null) {
            foreach (ScriptCondition c in conditions) {
                // Each condition checks its own content with the same strictness as the event.
                c.Verify(strictly);
            }
        }

        DebugShow("スクリプト定義ファイルのイベント'" + name + "'の検証に成功しました");
    }

}
