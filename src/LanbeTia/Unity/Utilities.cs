using System;
using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LanbeTia.Unity
{
    /// <summary>
    /// General helpers: random values, enum values, cloning of prefabs and loading of data.
    /// </summary>
    public static class Utilities
    {
        #region Random
        /// <summary>A whole number from min up to, but not including, max.</summary>
        public static int GetRandom(int min, int max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        /// <summary>A number from min to max.</summary>
        public static float GetRandom(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        /// <summary>A number from min to max.</summary>
        public static double GetRandom(double min, double max)
        {
            return min + (UnityEngine.Random.value * (max - min));
        }

        /// <summary>True with the given chance, in percent.</summary>
        public static bool GetRandomBool(int percent = 50)
        {
            return UnityEngine.Random.Range(0, 100) < percent;
        }
        #endregion

        #region Enums
        public static List<T> GetValues<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>().ToList();
        }

        public static int GetCount<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Length;
        }

        /// <summary>Whether the text names a value of the enum.</summary>
        public static bool IsEnum<T>(string name) where T : struct, Enum
        {
            return name != null && Enum.GetNames(typeof(T)).Contains(name);
        }

        /// <summary>A dictionary holding every value of the enum, each with the default value.</summary>
        public static Dictionary<TKey, TValue> FillWithAllEnum<TKey, TValue>() where TKey : struct, Enum
        {
            return GetValues<TKey>().ToDictionary(key => key, key => default(TValue));
        }
        #endregion

        #region Types
        /// <summary>The type's base types, nearest first, with the type itself first when asked.</summary>
        public static List<Type> GetBaseTypes(Type type, bool includeSelf)
        {
            var types = new List<Type>();
            for (Type current = includeSelf ? type : type.BaseType; current != null; current = current.BaseType)
            {
                types.Add(current);
            }
            return types;
        }

        public static void Swap<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }
        #endregion

        #region Objects
        /// <summary>A copy of the object, named like the original, under the parent when one is given.</summary>
        public static T Clone<T>(T original, Transform parent = null) where T : Object
        {
            T clone = parent == null ? Object.Instantiate(original) : Object.Instantiate(original, parent, false);
            clone.name = original.name;
            return clone;
        }

        /// <summary>A copy of the prefab, named like it, and its component of type T.</summary>
        public static T Clone<T>(GameObject prefab, Transform parent = null) where T : Component
        {
            return Clone(prefab, parent).GetComponent<T>();
        }

        /// <summary>Reads a JSON text asset from the resources.</summary>
        public static JsonObject LoadJson(string path)
        {
            var asset = Resources.Load<TextAsset>(path);
            return asset == null ? null : asset.text.ParseJson();
        }
        #endregion
    }
}
