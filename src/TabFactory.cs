/*
 * Builds GameData tab entries from an id and a display name; for a discipline, the id is its
 * lowercased enum name and the name is its short localised string.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public static class TabFactory
    {
        public static GameData Discipline(Discipline discipline)
        {
            return Prenamed(discipline.ToString().ToLower(), discipline.ToShortLocalisedString());
        }

        public static GameData Prenamed(string id, string name)
        {
            return new GameData(id, name);
        }
    }
}
