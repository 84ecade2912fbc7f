/*
 * Drives the script loader through its public static calls. Conditions are parsed when assigned
 * and then tested against a value, and the scripts.json under Engine.ResourceFolder is loaded
 * strictly or loosely. Lookups of unknown names must fail with their own messages. Tests that
 * write a file first point ResourceFolder at their own subfolder of data, then reload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The script file's rules: conditions, strict verification, and each error's own message.
public class ScriptTests : Play
{
	[Fact]
	public void Condition_parses_and_checks_and_rejects_bad_syntax_and_numbers_out_of_range()
	{
		// The condition is a comparison operator followed by an integer; its one text row holds a
		// variable that rendering fills from playerName.
		ScriptCondition condition = new ScriptCondition { condition = ">=2000", text = new[] { new[] { "{playerName}" } } };
		Assert.Equal(">=2000", condition.condition);
		List<string> lines = new List<string>();
		// 1999 fails >=2000 and adds nothing, so afterwards lines holds only the row added at
		// 2000.
		Assert.False(condition.BuildTextIf(lines, 1999));
		Assert.True(condition.BuildTextIf(lines, 2000));
		Assert.Equal(new[] { "鈴木" }, lines);
		// Parsing happens in the condition setter, so a reversed operator throws at assignment;
		// 99999999999 is larger than int.MaxValue (2147483647) and fails number conversion
		// instead.
		Assert.Contains("は構文違反です", Assert.Throws<Exception>(() => condition.condition = "=>2000").Message);
		Assert.Contains("を数値に変換できません", Assert.Throws<Exception>(() => condition.condition = "=99999999999").Message);
	}

	[Fact]
	public void Shipped_file_verifies_strictly_and_a_reward_tier_gives_its_two_lines()
	{
		// Loads the default file strictly, then verifies it strictly; both must pass without
		// throwing.
		ScriptsManager.ForceInit(true);
		ScriptsManager.Verify(true);
		List<string> lines = new List<string>();
		ScriptsManager.OnEventWithCond("on_reward", lines, 500);
		Assert.Equal(new[] { "なかなかの", "駆け出しランナー" }, lines);
		// lines is not cleared, so this event's output follows the two reward lines and starts at
		// index 2.
		ScriptsManager.OnEventWithCond("on_interview2_endtype1", lines, 3);
		Assert.Equal("最後は何があったのでしょう？", lines[2]);
	}

	[Theory]
	[InlineData("[{\"name\":\"a\"", "スクリプト定義ファイルが破損しています")]
	[InlineData("[{\"name\":\"a\",\"text\":[[\"x\"]]},{\"name\":\"a\",\"text\":[[\"y\"]]}]", "イベント 'a'が重複しています")]
	[InlineData("[{\"name\":\"a-b\",\"text\":[[\"x\"]]}]", "名前は英数字アンダーバーで定義してください")]
	[InlineData("[{\"name\":\"a\",\"text\":[[\"{nobody}\"]]}]", "の変数'nobody'は定義されていない変数です")]
	[InlineData("[{\"name\":\"a\",\"text\":[[\"{no body}\"]]}]", "の変数'no body'は変数名の仕様に違反しています")]
	[InlineData("[{\"name\":\"a\"}]", "は、textまたはconditionsを定義してください")]
	[InlineData("[{\"name\":\"a\",\"conditions\":[{\"text\":[[\"x\"]]}]}]", "conditionが定義されていないScriptConditionがあります")]
	public void A_broken_file_fails_with_its_own_message(string json, string message)
	{
		// Each case writes its own JSON, and both ForceInit and Init must fail with the same text:
		// truncated JSON, a duplicate name, a hyphenated name, an unknown or malformed variable,
		// an event with neither text nor conditions, and a condition entry lacking condition.
		Engine.ResourceFolder = Directory.CreateDirectory(Path.Combine(data, "broken")).FullName;
		File.WriteAllText(Path.Combine(Engine.ResourceFolder, "scripts.json"), json);
		Assert.Contains(message, Assert.Throws<Exception>(() => ScriptsManager.ForceInit(true)).Message);
		Assert.Contains(message, Assert.Throws<Exception>(() => ScriptsManager.Init(true)).Message);
	}

	[Fact]
	public void A_loose_reload_allows_undefined_variables_and_an_event_with_text_alone_gives_it_on_a_condition()
	{
		Engine.ResourceFolder = Directory.CreateDirectory(Path.Combine(data, "loose")).FullName;
		File.WriteAllText(Path.Combine(Engine.ResourceFolder, "scripts.json"), "[{\"name\":\"a\",\"text\":[[\"{nobody}\"]]},{\"name\":\"b\",\"text\":[[\"{playerName}\"]]}]");
		// false relaxes the check so event a's unknown variable loads; event b has only text, yet
		// OnEventWithCond still yields it for value 1.
		ScriptsManager.ForceInit(false);
		List<string> lines = new List<string>();
		ScriptsManager.OnEventWithCond("b", lines, 1);
		Assert.Equal(new[] { "鈴木" }, lines);
	}

	[Fact]
	public void A_bad_condition_in_the_file_fails_while_it_loads()
	{
		Engine.ResourceFolder = Directory.CreateDirectory(Path.Combine(data, "broken")).FullName;
		File.WriteAllText(Path.Combine(Engine.ResourceFolder, "scripts.json"), "[{\"name\":\"a\",\"conditions\":[{\"condition\":\"=>1\",\"text\":[[\"x\"]]}]}]");
		Exception e = Assert.Throws<Exception>(() => ScriptsManager.ForceInit(true));
		// The syntax error comes out wrapped during load, so the check reads the innermost
		// exception's message.
		Assert.Contains("は構文違反です", e.GetBaseException().Message);
	}

	[Fact]
	public void An_unknown_event_or_variable_fails_when_used()
	{
		// A missing event fails at lookup with or without a value, and Render fails on an
		// undefined variable.
		Assert.Contains("イベント'on_nothing'は定義されていません", Assert.Throws<Exception>(() => ScriptsManager.OnEvent("on_nothing", new List<string>())).Message);
		Assert.Contains("イベント'on_nothing'は定義されていません", Assert.Throws<Exception>(() => ScriptsManager.OnEventWithCond("on_nothing", new List<string>(), 1)).Message);
		Assert.Contains("変数'nobody'は定義されていません", Assert.Throws<Exception>(() => ScriptsManager.Render("{nobody}")).Message);
	}

	[Fact]
	public void Serial_text_adds_one_row_and_parallel_one_line_of_each_row()
	{
		string[][] text = { new[] { "a", "b" }, new[] { "c" } };
		List<string> serial = new List<string>(), parallel = new List<string>();
		// Repeated because the row chosen can differ between calls: serial adds one whole row,
		// either a then b or c alone, while parallel adds one line from each row, so two lines
		// with c last.
		for (int i = 0; i < 20; i++)
		{
			serial.Clear();
			ScriptsManager.BuildText(serial, text, TextType.serial);
			Assert.True(serial.Count == 2 ? serial[0] == "a" && serial[1] == "b" : serial.Count == 1 && serial[0] == "c");
			parallel.Clear();
			ScriptsManager.BuildText(parallel, text, TextType.parallel);
			Assert.Equal(2, parallel.Count);
			Assert.Equal("c", parallel[1]);
		}
		Assert.Equal(TextType.parallel, TextTypeMeta.ToTextType("parallel"));
		// A null type name falls back to serial.
		Assert.Equal(TextType.serial, TextTypeMeta.ToTextType(null));
	}
}
