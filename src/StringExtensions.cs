/*
 * String and formatting helpers: Unity rich-text colour tags, prefix handling, counting,
 * abbreviations, TimeSpan and padded-number text, localisation lookups, MD5 hex digests, Base64
 * and version parsing. Localised text flows through a table that maps each enum type to a key
 * prefix, then through Localiser with a key of the form "prefix-value". The list forms of
 * AddPrefix and RemovePrefix map each string through Extract into a new list.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	public static class StringExtensions
	{
		private const string ColourTags = "<color={1}>{0}</color>";
		private const string SizeTags = "<size={1}>{0}</size>";
		
		private static readonly Dictionary<Type, string> LocalisationPrefixes =
			new Dictionary<Type, string>
			{
				{typeof(ShopSort), "shop-sort" },
				{typeof(Category), "category" },
				{typeof(BodyPart), "target" },
				{typeof(Discipline), "discipline-short"},
				{typeof(PlayerStatus), "status"},
				{typeof(CagePosition), "pos"},
				{typeof(CurrencyType), "currency"},
				{typeof(DisciplineBelt), "belt"},
				{typeof(SideMenuBtn), "sidemenu"},
				{typeof(WinType), "win-type"},
				{ typeof(LeaderboardAccoladeType), "leaderboard-accolade"}
			};

		public static string Recolour(this string text, Color colour)
		{
			return text.Recolour(colour.ToHex());
		}

		public static string Recolour(this string text, string hexCode)
		{
			// {0} is the text and {1} the colour, giving <color=…>text</color>.
			return string.Format(ColourTags, text, hexCode);
		}

		public static int CountOccurences(this string str, string occurence)
		{
			int length = str.Length;
			int remainingLength = str.Replace(occurence, string.Empty).Length;
			// Counts non-overlapping matches from the length removed: "aaa" with "aa" leaves "a",
			// so (3-1)/2 = 1. An empty occurrence throws from Replace.
			return (length - remainingLength) / occurence.Length;
		}

		public static List<string> AddPrefix(this List<string> list, string prefix)
		{
			return list.Extract((str) => str.AddPrefix(prefix));
		}

		public static List<string> RemovePrefix(this List<string> list, string prefix)
		{
			return list.Extract((str) => str.RemovePrefix(prefix));
		}

		public static string AddPrefix(this string str, string prefix)
		{
			// Null or empty strings come back unchanged, and an existing prefix is not doubled.
			// "abc" with "x-" gives "x-abc".
			bool hasPrefix = string.IsNullOrEmpty(str) || str.StartsWith(prefix);
			return !hasPrefix ? (prefix + str) : str;
		}

		public static string RemovePrefix(this string str, string prefix)
		{
			// Strips only one copy of the prefix.
			return (str.StartsWith(prefix)) ? str.Remove(0, prefix.Length) : str;
		}

		public static string ToAbbreviatedString(this string word)
		{
			string abbreviation = string.Empty;

			// Keeps only capitals: "FullGuardTop" gives "FGT".
			for (int i = 0; i < word.Length; i++)
				if (char.IsUpper(word[i]))
					abbreviation += word[i];

			return abbreviation;
		}

		// TimeSpan type
		// (not named ToString: a call on a time span would reach TimeSpan's own ToString(string))
		public static string ToTimeString(this TimeSpan ts, string format)
		{
			switch (format)
			{
				case "hh:mm:ss":
					// Uses the Hours component, so whole days are dropped: 1 day 2 hours shows as
					// "02:…".
					return String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
				case "mm:ss":
					return String.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
				case "ss:mm":
					// Milliseconds also use the 00 pattern, so three digits show in full, as in
					// "05:250".
					return String.Format("{0:00}:{1:00}", ts.Seconds, ts.Milliseconds);
				case "high":
					if (ts.Days > 0)
						return String.Format("{0}" + "D".Recolour(Color.gray) + " {1}" + "H".Recolour(Color.gray), ts.Days, ts.Hours);
					if (ts.Hours > 0)
						return String.Format("{0}" + "H".Recolour(Color.gray) + " {1}" + "M".Recolour(Color.gray), ts.Hours, ts.Minutes);
					return String.Format("{0}" + "M".Recolour(Color.gray) + " {1}" + "S".Recolour(Color.gray), ts.Minutes, ts.Seconds);
				case "remaining":
					if (ts.Days > 0)
						return String.Format("{0}d {1}h {2}m", ts.Days, ts.Hours, ts.Minutes);
					if (ts.Hours > 0)
						return String.Format("{0}h {1}m {2}s", ts.Hours, ts.Minutes, ts.Seconds);
					return String.Format("{0}m {1}s", ts.Minutes, ts.Seconds);
				default:
					return ts.ToString();
			}
		}

		public static string ToString(this int s, int places)
		{
			// The instance ToString is chosen over this extension, so there is no recursion.
			string intString = s.ToString();
			int len = intString.Length;

			// Add Zeros
			if (len < places)
				return intString.PadLeft(places, '0');

			// Remove Sig Figs
			else if (len > places)
				return intString.Remove(places, (len - places));

			// Return without changing.
			else
				return intString;
		}

		public static string ToShortLocalisedString(this Discipline discipline)
		{
			return discipline.ToLocalisedString("discipline-short");
		}

		public static string ToLongLocalisedString(this Discipline discipline)
		{
			return discipline.ToLocalisedString("discipline-full");
		}

		public static string ToLocalisedString<T>(this T value, params object[] args)
		{
			// typeof(T) is the static type, so an enum passed as object or Enum fails here even
			// when its real type is in the table.
			if (!LocalisationPrefixes.ContainsKey(typeof(T)))
				throw new InvalidOperationException(typeof(T).Name + " has not been added to Localisation Prefixes!");

			return value.ToLocalisedString(LocalisationPrefixes[typeof(T)], args);
		}
		
		private static string ToLocalisedString<T>(this T value, string prefix, params object[] args)
		{
			// Category.Offence becomes the key "category-offence".
			return Singleton<Localiser>.Instance.Localise(prefix + "-" + value.ToString().ToLower(), args);
		}

		public static string HashToMD5(this string str)
		{
			var encoder = new UTF8Encoding();
			var bytes = encoder.GetBytes(str);
			return bytes.HashToMD5();
		}

		public static string HashToMD5(this int value)
		{
			// The byte order follows BitConverter.IsLittleEndian, so the same int can hash
			// differently on different platforms.
			byte[] bytes = BitConverter.GetBytes(value);
			return bytes.HashToMD5();
		}

		public static string HashToMD5(this byte[] bytes)
		{
			MD5CryptoServiceProvider CSP = new MD5CryptoServiceProvider();
			byte[] HashBytes = CSP.ComputeHash(bytes);
			string hashes = string.Empty;
			
			for (int i = 0; i < HashBytes.Length; i++)
				hashes += Convert.ToString(HashBytes[i], 16).PadLeft(2, '0');
			
			return hashes.PadLeft(32, '0');
		}

		public static string EncodeStringToBase64(this string str)
		{
			var bytes = System.Text.Encoding.UTF8.GetBytes(str);
			return Convert.ToBase64String(bytes);
		}

		public static string DecodeStringFromBase64(this string str)
		{
			var bytes = Convert.FromBase64String(str);
			return System.Text.Encoding.UTF8.GetString(bytes);
		}

		#region Game Version

		public static int GetVersionInt(this string version)
		{
			string[] versions = version.Split('.');
			// "1.2" gives 65536+2 = 65538. Parts after the second are ignored, and a string with
			// no dot throws IndexOutOfRangeException.
			int major = System.Int32.Parse(versions[0]) * 65536;
			int minor = System.Int32.Parse(versions[1]);

			return major + minor;
		}

		public static string GetVersionCodeValue(this string version)
		{
			string[] versions = version.Split('.');

			// "1.4.7" gives "1.4". A single part returns Game.Version, not the input.
			if (versions.Length > 1)
				return versions[0] + "." + versions[1];
			else
				return Game.Version;
		}

		#endregion
	}
}
