/*
 * Filters, scores and rotates lists of Skill for deck handling and AI choice, and reads cage
 * positions. The filter methods build new lists and leave their input alone. AddToBottom and
 * AddHandToBottom reorder the given list in place and return it. CalculateWeight turns one skill
 * into a number from its value, its target count and its secondary effect, with each factor taken
 * from an AiWeight. GetAllTargets collects the distinct body parts across a list.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	public static class SkillFilterExtensions
	{
		private const int FullGuard = 1;
		private const int HalfGuard = 2;
		private const int SideMount = 2;
		private const int FullMount = 3;
		private const int BackMount = 3;

		public static CagePosition FlipPosition(this CagePosition position)
		{
			// Relies on Top/Bottom name pairs: FullGuardTop becomes FullGuardBottom. Names with
			// neither, such as Standing, come back unchanged. A flipped name with no member throws
			// ArgumentException.
			string posString = position.ToString();

			if (posString.Contains("Top"))
				posString = posString.Replace("Top", "Bottom");
			else if (posString.Contains("Bottom"))
				posString = posString.Replace("Bottom", "Top");

			return posString.ParseEnum<CagePosition>();
		}

		public static bool IsTop(this CagePosition pos)
		{
			// Only the five Top ground positions return true. Standing and every Bottom position
			// return false.
			switch(pos)
			{
				case CagePosition.FullGuardTop:
				case CagePosition.HalfGuardTop:
				case CagePosition.SideMountTop:
				case CagePosition.FullMountTop:
				case CagePosition.BackMountTop:
					return true;
			}

			return false;
		}

		#region Filtering

		public static List<Skill> ByCategory(this List<Skill> list, Category category)
		{
			List<Skill> skills = new List<Skill>();

			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].Move.Category == category)
					skills.Add(list[i]);
			}

			return skills;
		}

		public static List<Skill> ByPool(this List<Skill> list, MovePool pool)
		{
			List<Skill> skills = new List<Skill>();

			for (int i = 0; i < list.Count; i++)
			{
				// The Standing pool keeps standing moves, and any other pool keeps all
				// non-standing moves.
				if (pool == MovePool.Standing)
				{
					if (list[i].Move.Position == CagePosition.Standing)
						skills.Add(list[i]);
				}
				else
				{
					if (list[i].Move.Position != CagePosition.Standing)
						skills.Add(list[i]);
				}
			}

			return skills;
		}

		public static List<Skill> ByPart(this List<Skill> list, BodyPart part)
		{
			List<Skill> skills = new List<Skill>();

			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].HasTarget(part))
					skills.Add(list[i]);
			}

			return skills;
		}

		public static List<Skill> ByRemainingStamina(this List<Skill> list, int current)
		{
			List<Skill> skills = new List<Skill>();

			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].Stamina <= current)
					skills.Add(list[i]);
			}

			return skills;
		}

		public static List<Skill> ByPosition(this List<Skill> list, CagePosition position)
		{
			// Returns the same list instance, not a copy, for Standing or None.
			if (position == CagePosition.Standing || position == CagePosition.None) return list;
			List<Skill> skills = new List<Skill>();

			for (int i = 0; i < list.Count; i++)
			{
				// For any other position it keeps every non-standing skill, without comparing it
				// to the given position.
				if (list[i].Move.Position != CagePosition.Standing)
					skills.Add(list[i]);
			}

			return skills;
		}

		private static bool ContainsEnum(List<CagePosition> desired, Skill skill)
		{
			// True when the move's position equals any entry. An empty list gives false.
			for (int i = 0; i < desired.Count; i++)
				if (skill.Move.Position == desired[i])
					return true;

			return false;
		}

		#endregion

		#region Results

		public static List<BodyPart> GetAllTargets(this List<Skill> skills)
		{
			List<BodyPart> targets = new List<BodyPart>();

			for (int i = 0; i < skills.Count; i++)
			{
				List<BodyPart> skillTargets = skills[i].Move.Targets;
				
				for (int j = 0; j < skillTargets.Count; j++)
					if (!targets.Contains(skillTargets[j]))
						targets.Add(skillTargets[j]);
			}

			return targets;
		}

		#endregion

		#region Weighting

		public static double CalculateWeight(this Skill skill, AiWeight info, bool includeBase = true, bool includeSecondary = true)
		{
			double weight = 0;

			// Core Skill Values
			if (includeBase)
			{
				// Every category other than Offence is scored with the Defense factor.
				weight = (skill.Move.Category == Category.Offence)
					? skill.Value * info.Damage
					: skill.Value * info.Defense;

				// Two targets add Targets.A, and exactly three add A plus B. For example, an
				// Offence skill with Value 10, Damage 1.5, three targets, A 2 and B 1 scores
				// 15+2+1 = 18. Four or more targets add only A.
				if (skill.Move.Targets.Count >= 2)
				{
					weight += info.Targets.A;

					if (skill.Move.Targets.Count == 3)
						weight += info.Targets.B;
				}
			}

			// Secondary Values
			if (includeSecondary)
			{
				SecondaryEffect sec = skill.Secondary;
				if (sec.Attribute != SecondaryType.None)
				{
					// The pair is read before the switch, so even attributes that add nothing are
					// looked up in info.Values.
					double attrib = info.Values[sec.Attribute].A;
					double modifier = info.Values[sec.Attribute].B;

					switch (sec.Attribute)
					{
						case SecondaryType.Stun:
							weight += (sec.Value1) * attrib;
							break;
						case SecondaryType.Critical:
							// Value1 is a percentage, and dividing by 100d keeps the division in
							// floating point. Value1 25 with attrib 4 gives 1.0, and Value2 2 with
							// modifier 0.5 adds 1.0, for a total of 2.0.
							double hitChancePart = (sec.Value1 / 100d) * attrib;
							double multiplierPart = (sec.Value2) * modifier;
							weight += (hitChancePart + multiplierPart);
							break;
						case SecondaryType.Harden:
							weight += skill.Value * attrib;
							break;
						case SecondaryType.Evade:
							weight += (sec.Value1 / 100d) * attrib;
							break;
						case SecondaryType.Overload:
						case SecondaryType.Reinforce:
							break;
						case SecondaryType.Combo:
							weight += (sec.Value1 * skill.Value) * attrib;
							break;
						case SecondaryType.Feint:
							weight += (skill.Value) * attrib;
							break;
						case SecondaryType.Counter:
							weight += (sec.Value1) * attrib;
							break;
						case SecondaryType.Stamina:
							weight += (sec.Value1) * attrib;
							break;
						case SecondaryType.Transition:
							break;
						case SecondaryType.Knockout:
						case SecondaryType.Submission:
							weight += skill.Value * attrib;
							weight += modifier;
							break;
						case SecondaryType.Standup:
						case SecondaryType.Takedown:
							weight += skill.Value * attrib;
							weight += sec.Value1 * modifier;
							break;
						case SecondaryType.CleanHit:
							// Takes no factor from info: it adds twice the skill value.
							weight += (skill.Value * 2);
							break;
						case SecondaryType.Sweep:
							weight += sec.Value1 * attrib;
							break;
						case SecondaryType.DefenseTransition:
							weight += (sec.Value1) * attrib;
							break;
						case SecondaryType.Hold:
							weight += (sec.Value1) * attrib;
							break;
						default:
							break;
					}
				}
			}

			return weight;
		}

		#endregion

		#region Deck

		public static List<Skill> ByStamina(this List<Skill> skills, int stamina)
		{
			List<Skill> newSkills = new List<Skill>();

			for (int i = 0; i < skills.Count; i++)
				if (stamina >= skills[i].Stamina)
					newSkills.Add(skills[i]);

			return newSkills;
		}

		public static List<Skill> AddToBottom(this List<Skill> skills, Skill skill)
		{
			// Removes the first equal item, if any, then appends it. A skill that was not in the
			// list is simply added.
			skills.Remove(skill);
			skills.Add(skill);
			return skills;
		}

		public static List<Skill> AddHandToBottom(this List<Skill> skills, int amount)
		{
			for (int i = 0; i < amount; i++)
			{
				// Rotates the front amount items to the end: [a,b,c,d] with amount 2 becomes
				// [c,d,a,b]. An empty list with amount above zero throws.
				Skill skill = skills[0];
				skills.Remove(skill);
				skills.Add(skill);
			}

			return skills;
		}

		#endregion

		public static bool IsPrecombat(this Skill skill)
		{
			List<SecondaryType> precombat = new List<SecondaryType>()
			{
				SecondaryType.Critical, SecondaryType.Combo, SecondaryType.Transition, 
				SecondaryType.Feint, SecondaryType.Harden, 
				SecondaryType.CleanHit, 
				SecondaryType.Reinforce, SecondaryType.Overload
			};
			// A null skill returns false. The list is rebuilt on every call.
			return (skill != null && precombat.Contains(skill.Secondary.Attribute));
		}
	}
}
