/*
 * Compiles condition strings such as ">=3" into a comparison delegate with a fixed integer, and
 * ScriptCondition pairs one compiled condition with a text table. Assigning the condition property
 * compiles it at once, so bad syntax throws when the value is set, not when it is checked. Verify
 * then requires both condition and text to be present. BuildTextIf hands the text to
 * ScriptsManager.BuildText only when the given value passes the comparison. The compiled condition
 * and text type are NonSerialized and are filled only through the condition and text_type
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

internal sealed class ScriptCompiledCondition
{
    /// <summary>
    /// The whole string must be an operator followed by digits alone, so "&gt; 3" and "&lt;-1" are
    /// rejected; for "&lt;=10" the "&lt;" branch fails on "=" and backtracking then matches
    /// "&lt;=".
    /// </summary>
    private static Regex REGEX_CONDITION = new Regex(@"^(=|<|>|<=|>=|!=)([0-9]+)$");

    private static ScriptConditionMatcher eq = (l, r) => l == r;
    private static ScriptConditionMatcher gt = (l, r) => l > r;
    private static ScriptConditionMatcher lt = (l, r) => l < r;
    private static ScriptConditionMatcher ge = (l, r) => l >= r;
    private static ScriptConditionMatcher le = (l, r) => l <= r;
    private static ScriptConditionMatcher ne = (l, r) => l != r;

    private static Dictionary<string, ScriptConditionMatcher> OPS =
        new Dictionary<string, ScriptConditionMatcher>() { { "=", eq }, { "<", lt }, { ">", gt }, { "<=", le }, { ">=", ge }, { "!=", ne } };

    private ScriptConditionMatcher op;
    private int right;
    private string str;

    /// <summary>
    /// Private, so Build is the only way to create an instance.
    /// </summary>
    private ScriptCompiledCondition(string str, ScriptConditionMatcher op, int right)
    {
        if (str == null)
        {
            throw new NullReferenceException();
        }
        if (op == null)
        {
            throw new NullReferenceException();
        }

        this.str = str;
        this.op = op;
        this.right = right;
    }

    public static ScriptCompiledCondition Build(string s)
    {
        Match m = REGEX_CONDITION.Match(s);
        if (!m.Success)
        {
            throw new Exception(string.Format("スクリプト定義ファイルのイベント条件'{0}'は構文違反です", s));
        }

        // Maps the captured operator text to its delegate, e.g. "!=0" gives ne with right 0.
        string odStr = m.Groups[1].Value;
        if (!OPS.ContainsKey(odStr))
        {
            throw new Exception(string.Format("スクリプト定義ファイルのイベント条件の演算子'{0}'は未対応", odStr));
        }
        ScriptConditionMatcher od = OPS[odStr];

        string numStr = m.Groups[2].Value;
        int i;
        // Digit runs too large for int, such as "99999999999", pass the pattern but fail here.
        if (!int.TryParse(numStr, out i))
        {
            throw new Exception(string.Format("スクリプト定義ファイルのイベント条件の条件値'{0}'を数値に変換できません", numStr));
        }

        return new ScriptCompiledCondition(s, od, i);
    }

    /// <summary>
    /// The argument is the left operand and the parsed number the right, so with "&gt;=3", Check(5)
    /// returns true.
    /// </summary>
    public bool Check(int left)
    {
        return op(left, right);
    }

    public override string ToString()
    {
        return str;
    }

    private delegate bool ScriptConditionMatcher(int l, int r);
}

[Serializable]
public sealed class ScriptCondition
{
    [NonSerialized]
    private ScriptCompiledCondition compiledCondition;

    public string[][] text;

    [NonSerialized]
    private TextType _text_type;

    public string condition
    {
        // Null until a condition is assigned, which is how Verify detects a missing condition.
        get { return compiledCondition == null ? null : compiledCondition.ToString(); }
        set
        {
            compiledCondition = ScriptCompiledCondition.Build(value);
        }
    }


    public string text_type
    {
        get { return TextTypeMeta.ToString(_text_type); }
        set { _text_type = TextTypeMeta.ToTextType(value); }
    }

    public void Verify(bool strictly)
    {
        if (condition == null)
        {
            throw new Exception("スクリプト定義ファイルでconditionが定義されていないScriptConditionがあります");
        }
        if (text == null)
        {
            throw new Exception("スクリプト定義ファイルでtextが定義されていないScriptConditionがあります");
        }

        ScriptsManager.VerifyText(text, strictly);
    }

    public bool BuildTextIf(List<string> scripts, int value)
    {
        if (CheckCondition(value))
        {
            ScriptsManager.BuildText(scripts, text, _text_type);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Throws NullReferenceException if condition was never assigned.
    /// </summary>
    private bool CheckCondition(int value)
    {
        return compiledCondition.Check(value);
    }
}
