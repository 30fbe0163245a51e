/*
 * Extension helpers used across the game: enum casts and parsing, null-guarded delegate calls,
 * list and dictionary copies, lookups by game-data id, subset enumeration, index wrapping,
 * shuffling, count merging, countdown text, server response dispatch and equipment grouping. Most
 * methods stand alone, but GetNext goes through GetNextIndex, GetHighestValue chains TimeRemaining
 * and GetHighestLocaliseValues, Shuffle uses Clone and Highest uses Last. Highest and
 * FilterOutBundleContents change the list they are given: the first sorts it and the second
 * removes and appends items. Callers that need the original order should pass a copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace LanbeTia.Unity.Mmaf
{
	public static class Extensions
	{
		public static T ToEnum<T>(this int i)
		{
			// Boxing first lets the cast compile for any T. Unboxing succeeds for int or an
			// int-backed enum and throws InvalidCastException otherwise. No range check is made,
			// so a number with no matching member still becomes a value of the enum.
			return (T)(object)i;
		}

		public static T ToEnum<T>(this string str)
		{
			// int.Parse throws FormatException for a member name such as "Offence", so this
			// accepts numeric text only. ParseEnum takes names.
			return ToEnum<T>(int.Parse(str));
		}

		public static T ParseEnum<T>(this string str, bool ignoreCase = false)
		{
			return (T)Enum.Parse(typeof(T), str, ignoreCase);
		}

		public static bool IsSubclassOfRawGeneric(this Type t, Type match)
		{
			// Checks t itself, then each base class, comparing open generic definitions. For class
			// Foo : Bar<int> and match typeof(Bar<>), Foo fails, Bar<int> becomes Bar<>, and the
			// result is true. Interfaces are never checked, and the loop stops before object.
			while (t != null && t != typeof(object))
			{
				var cur = t.IsGenericType ? t.GetGenericTypeDefinition() : t;
				if (match == cur) return true;
				
				t = t.BaseType;
			}

			return false;
		}

		public static bool Matches(this ScrollDirection scrollDirection, Direction swipeDirection)
		{
			// Any value other than Horizontal or Vertical matches no swipe.
			if (scrollDirection == ScrollDirection.Horizontal)
				return swipeDirection == Direction.Left || swipeDirection == Direction.Right;
			else if (scrollDirection == ScrollDirection.Vertical)
				return swipeDirection == Direction.Up || swipeDirection == Direction.Down;
			else
				return false;
		}

		public static Category Opposite(this Category category)
		{
			// Every category other than Offence maps to Offence.
			return category == Category.Offence ? Category.Defence : Category.Offence;
		}

		#region Collections

		/// <summary>
		/// Shallow copy: the new list holds the same element references.
		/// </summary>
		public static List<T> Clone<T>(this List<T> list)
		{
			return new List<T>(list);
		}

		public static Dictionary<TKey, TValue> Clone<TKey, TValue>(this Dictionary<TKey, TValue> dict)
		{
			return new Dictionary<TKey, TValue>(dict);
		}

		public static void AttemptInvoke<T1,T2,T3>(this Action<T1,T2,T3> action, T1 arg1, T2 arg2, T3 arg3)
		{
			// action is a parameter copy, so a handler removed elsewhere between the check and the
			// call cannot make it null.
			if (action != null) action(arg1, arg2, arg3);
		}

		public static void AttemptInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
		{
			if (action != null) action(arg1, arg2);
		}

		public static void AttemptInvoke<T>(this Action<T> action, T arg)
		{
			if (action != null) action(arg);
		}

		public static void AttemptInvoke(this Action action)
		{
			if (action != null) action();
		}

		public static string GetSkillId(this string id)
		{
			// Returns the text before the first dash, or the whole string when there is no dash.
			// For example, "s12-3" gives "s12".
			return id.Split('-')[0];
		}

		public static int GetSkillIndex(this string id)
		{
			// Drops the first character and then cuts at the dash: "s12-3" becomes "12-3", then
			// "12", then 12. An empty id throws from Substring, and a non-numeric part throws
			// FormatException.
			string sid = id.Substring(1), skillId = GetSkillId(sid);
			return int.Parse(skillId);
		}

		public static List<T> ToList<T>(this T[] array)
		{
			return new List<T>(array);
		}

		public static T FindById<T>(this List<T> list, string id) where T : IGameData
		{
			// Returns the first match, or default(T) when no id matches.
			return list.Find((gd) => gd.Id == id);
		}

		public static List<T> FindByIds<T>(this List<T> list, params string[] id) where T : IGameData
		{
			List<string> ids = id.ToList();
			// The result follows the order of list, not the order of the ids. Every list item with
			// a listed id is kept.
			return list.FindAll((gd) => ids.Contains(gd.Id));
		}

		public static Dictionary<string, T> ConvertToDict<T>(this List<T> list) where T : IGameData
		{
			Dictionary<string, T> dict = new Dictionary<string, T>();
			// Add throws ArgumentException on a repeated id, so the list must hold unique ids.
			list.ForEach((gd) => dict.Add(gd.Id, gd));
			return dict;
		}

		public static List<TOutput> To<TOutput>(this System.Collections.IList list) where TOutput : class
		{
			List<TOutput> converted = new List<TOutput>();
			for (int i = 0; i < list.Count; i++)
				converted.Add(list[i] as TOutput);

			return converted;
		}

		public static List<List<T>> GetPermutations<T>(this List<T> allValues)
		{
			List<List<T>> all = new List<List<T>>();
			
			// Enumerates all 2^n subsets, not orderings. Item j is kept when bit j of i is clear.
			// For [a,b], i=0 gives [a,b], 1 gives [b], 2 gives [a] and 3 gives [].
			for (int i = 0; i < (1 << allValues.Count); i++)
			{
				List<T> subSet = new List<T>();
				for (int j = 0; j < allValues.Count; j++)
				{
					if ((i & (1 << j)) == 0)
						subSet.Add(allValues[j]);
				}

				all.Add(subSet);
			}

			return all;
		}

		public static List<TKey> Extract<T, TKey>(this List<T> list, Func<T, TKey> selector)
		{
			List<TKey> keys = new List<TKey>(list.Count);
			list.ForEach((obj) => keys.Add(selector(obj)));
			return keys;
		}

		public static HashSet<T> ToHash<T>(this List<T> list)
		{
			return new HashSet<T>(list);
		}

		public static List<T> Flatten<T>(this List<List<T>> listOfLists)
		{
			List<T> all = new List<T>();
			listOfLists.ForEach((list) => list.ForEach((obj) => all.Add(obj)));
			return all;
		}

		public static T GetNext<T>(this List<T> list, T current, int indexDelta)
		{
			// IndexOf returns -1 for an absent item, so absent with delta 1 yields the item at
			// index 0.
			int index = list.IndexOf(current);
			return list.GetNext(index, indexDelta);
		}

		public static T GetNext<T>(this List<T> list, int current, int indexDelta)
		{
			return list[list.GetNextIndex(current, indexDelta)];
		}

		public static int GetNextIndex(this System.Collections.IList list, int current, int indexDelta)
		{
			int nextIndex = current + indexDelta;
			// Adding Count before the modulo handles one negative step. With Count 5, current 0
			// and delta -1 it gives (-1+5)%5 = 4. A delta below -Count still leaves a negative
			// index, and an empty list divides by zero.
			return ((nextIndex + list.Count) % list.Count);
		}

		public static T WrapIndex<T>(this List<T> list, int index, [System.Runtime.InteropServices.Optional]T defaultValue)
		{
			// A null or empty list returns defaultValue. The Optional attribute lets callers omit
			// it and get default(T). An index past either end gives the first or last item.
			if (list != null && list.Count > 0)
				return list[index.Clamp(0, list.Count - 1)];
			else
				return defaultValue;
		}

		public static void AddIfNotNull<T>(this List<T> list, T obj)
		{
			// The check only applies to reference or nullable T. Value types are always added.
			if (obj != null)
				list.Add(obj);
		}

		public static T GetRandom<T>(this List<T> list)
		{
			// An empty list returns default(T) without calling the random source.
			return (list.Count > 0) ? list[Utilities.GetRandom(0, list.Count)] : default(T);
		}

		public static List<T> Shuffle<T>(this List<T> originalList)
		{
			// Fisher-Yates on a copy, so the caller's list is untouched. Range with int bounds
			// excludes the upper bound, so n+1 lets k equal n and an item may stay in place.
			var list = originalList.Clone();
			int n = list.Count;
	
			while (n > 1)
			{
				n--;
				int k = UnityEngine.Random.Range(0, n + 1);
				var value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
	
			return list;
		}

		public static Dictionary<T, int> Merge<T>(this Dictionary<T, int> dict, Dictionary<T, int> other)
		{
			// Sum Values where Keys are the same.
			Dictionary<T, int> merged = new Dictionary<T, int>();

			// Keys found in only one dictionary are copied as they are. {a:1,b:2} merged with
			// {a:3} gives {a:4,b:2}. Neither input is changed.
			foreach (var key in dict.Keys)
			{
				if (!merged.ContainsKey(key))
					merged.Add(key, 0);

				merged[key] += dict[key];
			}

			foreach (var key in other.Keys)
			{
				if (!merged.ContainsKey(key))
					merged.Add(key, 0);

				merged[key] += other[key];
			}

			return merged;
		}

		#endregion
	
		#region Data

		public static T Get<T>(this Dictionary<string, object> instance, string name)
		{
			// A missing name throws KeyNotFoundException. The unbox needs the exact stored type,
			// so a boxed long read as int throws InvalidCastException.
			return (T)instance[name];
		}

		#endregion

		#region Strings

		public static string EnumToLower<T>(this T obj)
		{
			return obj.ToString().ToLower();
		}

		#endregion

		#region Timers

		public static TimeSpan TimeRemaining(this DateTime endTime)
		{
			// Becomes negative once endTime has passed.
			return endTime - Game.Time;
		}

		public static string GetHighestValue(this DateTime time)
		{
			var values = GetHighestLocaliseValues(time.TimeRemaining());
			// Builds keys such as "timer-highest-hours" and passes the count as the format
			// argument.
			string key = "timer-highest-" + values.A;
			return Singleton<Localiser>.Instance.Localise(key, values.B);
		}

		private static Tuple<string, int> GetHighestLocaliseValues(TimeSpan span)
		{
			// Days are reported one higher than the whole days left: 1 day 3 hours gives ("days",
			// 2). A negative span matches none of the first three tests and falls through to
			// seconds.
			if (span.Days > 0) return Tuple.Create("days", span.Days + 1);
			if (span.Hours > 0) return Tuple.Create("hours", span.Hours);
			if (span.Minutes > 0) return Tuple.Create("minutes", span.Minutes);
			return Tuple.Create("seconds", span.Seconds.Max(0));
		}

		#endregion

		#region Game Data

		public static string GetIdOrDefault(this IGameData data)
		{
			return (data != null) ? data.Id : null;
		}

		#endregion

		#region Networks

		public static string HandleResponse(this ServerResponse response, Action success, Action other, Action fail)
		{
			var message = string.Empty;
			
			// Only the SoftError branch reads the status. Exactly one of success, other or fail
			// runs, and it is called without a null check. The return value is the status name, or
			// the connection message on the fail path.
			if (response.SoftError)
			{
				message = response.Status.ToString();
				
				if (response.Status == StatusCode.Ok || response.Status == StatusCode.Created)
					success();
				else if (response.Status == StatusCode.Unauthorised)
				{
					Debug.LogWarning("Unauthorised");
					other();
				}
				else if (response.Status == StatusCode.Conflict)
				{
					Debug.LogWarning("Conflict");
					other();
				}
				else
				{
					Debug.Log(response.Status.ToString());
					other();
				}
			}
			else
			{
				Debug.LogError("ERROR: " + response.Status + response.Message);
				message = "Unable to contact server. Please check your WiFi connection.";
				fail();
			}

			return message;
		}
	
		#endregion

		#region Equipment

		public static BodyPart GetBodyPart(this EquipmentLayer layer)
		{
			// Layers not listed here map to BodyPart.None.
			switch (layer)
			{
				case EquipmentLayer.LegInner:
				case EquipmentLayer.LegOuter:
				case EquipmentLayer.KneeSupports:
				case EquipmentLayer.KneeArmour:
				case EquipmentLayer.AnkleSupports:
				case EquipmentLayer.AnkleArmour:
				case EquipmentLayer.Feet:
					return BodyPart.Leg;
				case EquipmentLayer.TorsoInner:
				case EquipmentLayer.TorsoMedium:
				case EquipmentLayer.TorsoOuter:
				case EquipmentLayer.Hands:
				case EquipmentLayer.ArmAccessory:
					return BodyPart.Torso;
				case EquipmentLayer.Hat:
				case EquipmentLayer.Hair:
				case EquipmentLayer.Face:
				case EquipmentLayer.Eyes:
				case EquipmentLayer.Beard:
				case EquipmentLayer.FaceAccessory:
				case EquipmentLayer.Glasses:
					return BodyPart.Head;
				default:
					return BodyPart.None;
			}
		}

		/// <summary>
		/// Changes the given list. Each variant whose variation is in a bundle is taken out and
		/// replaced by the bundle's variant for that variation id.
		/// </summary>
		public static List<EquippableVariant> FilterOutBundleContents(this List<EquippableVariant> variants)
		{
			var bundleVariants = new List<EquippableVariant>();
			for (int n = 0; n < variants.Count; n++)
			{
				EquippableVariation variation = variants[n].Variation;
				if (variation.IsInBundle)
				{
					bundleVariants.Add(variation.Bundle.GetVariant(variation.Id));
					variants.RemoveAt(n);
					// Steps back so that the item shifted into slot n after RemoveAt is still
					// checked.
					n--;
				}
			}

			// Only add bundles that don't have overriding product.
			foreach (var bundle in bundleVariants)
				if (!variants.Exists((v) => v.Product.Id == bundle.Product.Id))
					variants.Add(bundle);

			return variants;
		}

		#endregion

		#region Utilities

		public static int Highest(this List<int> list)
		{
			// Sorts the caller's list ascending in place. An empty list throws from Last.
			list.Sort((x, y) => x.CompareTo(y));
			return list.Last();
		}

		public static T Last<T>(this List<T> list)
		{
			if (list.Count == 0)
				throw new ArgumentOutOfRangeException("List has a count of 0. No last element.");

			return list[list.Count - 1];
		}

		#endregion
	}
}
