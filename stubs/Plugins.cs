// Stand-ins for the mobile plug-ins the game calls: the ad SDK (ADGUnitySDK), analytics
// (GoogleAnalyticsV3), ad measurement (ZucksMeasurePlugin), the phone's share sheet
// (SocialConnector) and the screen blood effect (BleedBehavior). None of them shows, sends or
// draws anything; each call prints one line of what it was asked. Not the plug-ins themselves.
using System;
using UnityEngine;

public static class ADGUnitySDK
{
	public static string IOSLocationID, AndroidLocationID, AdType, Horizontal, Vertical, MessageObjName;
	public static string IOSInterLocationID, AndroidInterLocationID;
	public static float X, Y;
	public static int[] Margin;
	public static int BackgroundType, CloseButtonType, Span;
	public static bool IsPercentage, IsPreventAccidentClick;

	static void Say(string what) { Console.WriteLine("ad: " + what); }

	public static void initADG() { Say("banner set up for " + AndroidLocationID + " (" + AdType + ", " + Horizontal + " " + Vertical + ")"); }
	public static void initInterADG() { Say("interstitial set up for " + AndroidInterLocationID); }
	public static void loadInterADG() { Say("interstitial loaded"); }
	public static void showADG() { Say("banner shown"); }
	public static void hideADG() { Say("banner hidden"); }
	public static void pauseADG() { Say("banner paused"); }
	public static void resumeADG() { Say("banner resumed"); }
	public static void showInterADG() { Say("interstitial shown"); }
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void StartSession() { Console.WriteLine("analytics: session started"); }
	public void LogScreen(string title) { Console.WriteLine("analytics: screen " + title); }
	public void LogEvent(string category, string action, string label, long value)
	{
		Console.WriteLine("analytics: event " + category + "/" + action + "/" + label + " " + value);
	}
	public void DispatchHits() { Console.WriteLine("analytics: hits dispatched"); }
}

public static class ZucksMeasurePlugin
{
	public static void setConversionWithcode(string code, string secret)
	{
		Console.WriteLine("ad measurement: conversion " + code);
	}
}

public static class SocialConnector
{
	public static void Share(string text, string url, string textureUrl)
	{
		Console.WriteLine("share: " + text + " " + url + " [" + textureUrl + "]");
	}
}

public static class BleedBehavior
{
	public static float BloodAmount;
	public static float minBloodAmount;
}
