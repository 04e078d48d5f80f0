/*
 * Static catalog of store product id strings grouped into consumable, helmet, bundle and
 * non-consumable lists. ProductIdentifiers merges all four into a new list on every access.
 * isInApp and GoogleInAppManager both read that merged list.
 */
using System.Collections.Generic;
using System;

public class InAppProducts
{
	public static string NosInApp = "nos_99";
	public static string SmokeInApp = "smoke_99";
	public static string EffectInApp = "effect_99";
	public static string GiftItem0InApp = "giftitem_0";
	public static string GiftItem1InApp = "giftitem_1";
	public static string GiftItem2InApp = "giftitem_2";
	public static string GiftItem3InApp = "giftitem_3";
	public static string GiftItem4InApp = "giftitem_4";
	public static string GiftItem5InApp = "giftitem_5";
	public static string GiftItem6InApp = "giftitem_6";
	
	public static string SoccerArenaInApp = "soccer_arena";
	public static string ClubInApp = "drift_club_nc";
	
	public static string premiumEventInApp = "event_premium";
	public static string goldEventInApp = "event_gold";
	public static string platinumEventInApp = "event_platinum";
	
	/// <summary>
	/// These garage car ids also appear in _nonConsumablesIdentifiers.
	/// </summary>
	public static string burjAlArabGarageCarInApp ="GoldSterling";
	public static string soccerGarageCarInApp ="Nissan_Soccer";
	public static string[] airplaneGarageCarInApp= new string[]{"Furai","Furai_qatar"};
	
	/// <summary>
	/// Static field initializers run in textual order. This list must stay below the id fields it
	/// reads, or it would capture nulls.
	/// </summary>
	public static List<string> _consumablesIdentifiers = new List<string>(new string[] {
		NosInApp, SmokeInApp, EffectInApp,
		premiumEventInApp,goldEventInApp,platinumEventInApp, 
		GiftItem0InApp , GiftItem1InApp, GiftItem2InApp , GiftItem3InApp, GiftItem4InApp ,GiftItem5InApp ,GiftItem6InApp});
	
	public static List<string> _nonConsumablesHelmetsIdentifiers = new List<string>(new string[] {
		"pilotshelmet", "icehockeyhelmet", "guyfawkeshelmet", "icehockeyhelmet2",
		"jokerhelmet", "punkhelmet", "pbfhelmet", "ghutrahelmet","pumpkinhelmet","mummyhelmet"});
	
	/// <summary>
	/// Ids here are mixed case; ProductIdentifiers lowercases only this list.
	/// </summary>
	public static List<string> _nonConsumablesIdentifiers = new List<string>(new string[] {
		SoccerArenaInApp,ClubInApp,
		"BlackPanther", "Godzilla", "007", "Crash", "Bushanab", "UAE",		    "Bison", "Ddsen", "G63_Mini", "Barrack",
		"Venom", "FJcruiser", "LionKing", "Toyota_Hilux", "Hornet", "FJcruiserOpen",
		"FT1", "Vision", "CamaroSS", "Falcon", "Monster", "SkyDivecar", "Moreeb", "Boxer", "Commodore", "Nismo", "Shark",
		"Dragon", "MetalGear", "Invasion", "WildSaurus", "Midnight", "KingHilux", "Spyder", "PistonHead",
		"NissanSilvia", "NissanTiger", "Fabulous", "DesertFighter", "Nissan350z", "Python", "SLRrocket", "GoldSterling", 
		"Chaser","Stinger","Slamjam","CrashXtreme","Furai","Furai_qatar", "Blubaru", "MazdaRX8",
		"Nissan_Joker", "Nissan_Army","Nissan_Soccer", "Bushanab_Candy", "Police_Mazda",
		"Redsun", "Police_FJ", "Police_Camaro", "PW_Supra", "PW_Skyline", "MazdaRX3", "StreetBeast",
		"Trex", "Bawitdaba", "Intercepter", "Tron", "Undertaker", "AMG_GT", "N918killer",
		"MaxDestruction", "Han_Mazda","Monalisa","WhiteKnight","DarkKnight"
		});
	
	public static List<string> _nonConsumablesBundleIdentifiers = new List<string>(new string[] 
	{"starters_pack", "starters_arab_pack", "vip_pack", "sandking_pack", 
		"drifters_pack", "cop2_pack","monster_pack",
		"toyota_pack", "nissan_pack","cheverlot_pack","mazda_pack","mercedees_pack"});
	
	
	
	/// <summary>
	/// Order is non-consumables (lowercased), helmets, bundles, then consumables. For example
	/// "BlackPanther" becomes "blackpanther" and "007" is unchanged. The other lists are added as
	/// written, and every get allocates a fresh list.
	/// </summary>
	public static List<string> ProductIdentifiers
	{
		get{
			
			List<string> l = _nonConsumablesIdentifiers.ConvertAll<string>( delegate(string x)
			                                                               {
				return x.ToLower();
			} );
			l.AddRange(_nonConsumablesHelmetsIdentifiers);
			l.AddRange(_nonConsumablesBundleIdentifiers);
			l.AddRange(_consumablesIdentifiers);
			
			return l;
		}
	}
	
	
	/// <summary>
	/// Case-sensitive linear search over a freshly built list, so "blackpanther" matches but
	/// "BlackPanther" does not.
	/// </summary>
	public static bool isInApp(string key)
	{
		return ProductIdentifiers.Contains (key);
	}
}
