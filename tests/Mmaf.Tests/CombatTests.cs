using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Regex = System.Text.RegularExpressions.Regex;
using LanbeTia.Unity;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Mmaf.Tests
{
    /// <summary>The AI bench, genetic breeding, skill filters and weights, combat effects and commentary.</summary>
    public class CombatTests : TestWorld
    {
        private readonly List<string> m_Logs = new List<string>();
        private string m_Folder;

        public CombatTests()
        {
            Application.logMessageReceived += OnLog;
        }

        public override void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", null);
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
            base.Dispose();
            if (m_Folder != null)
                Directory.Delete(m_Folder, true);
        }

        private void OnLog(string message, string stack, LogType type)
        {
            if (type == LogType.Log)
                m_Logs.Add(message);
        }

        private static Skill GetSkill(string name)
        {
            return Data.Instance.Combat.Skills.Find(s => s.Move.Name == name);
        }

        /// <summary>A printed hand: the names of skills of the category, run together.</summary>
        private static Regex Hand(Category category)
        {
            return new Regex("^(" + string.Join("|", Names(Data.Instance.Combat.Skills.ByCategory(category)).Select(Regex.Escape)) + ")+$");
        }

        [Fact]
        public void BenchPrintsTheComputersAttacksOnEachPressOfSpace()
        {
            Object.Instantiate(Resources.Load<GameObject>("AITests"));
            Engine.Step();
            m_Logs.Clear();

            for (int press = 0; press < 3; press++)
            {
                Engine.SetKey(KeyCode.Space, true);
                Engine.Step();
                Engine.Step();
                Engine.SetKey(KeyCode.Space, false);
                Engine.Step();
            }

            // One line a press: the right side's chosen attacks run together, paid by its 6 stamina.
            Assert.Equal(3, m_Logs.Count);
            foreach (string line in m_Logs)
            {
                var match = Hand(Category.Offence).Match(line);
                Assert.True(match.Success, line);
                Assert.True(match.Groups[1].Captures.Sum(c => GetSkill(c.Value).Stamina) <= 6, line);
            }
        }

        [Fact]
        public void BenchButtonsRunTenHandsAndFlipTheSides()
        {
            Object.Instantiate(Resources.Load<GameObject>("AITests"));
            Engine.Step();
            m_Logs.Clear();

            // "x10" runs ten hands of the attacking right side.
            Engine.ClickGui("x10");
            Engine.Step();
            Assert.Equal(10, m_Logs.Count);
            Assert.All(m_Logs, line => Assert.Matches(Hand(Category.Offence), line));

            // "Flip States" makes the right side defend: its next hand holds defences only.
            Engine.ClickGui("Flip States");
            Engine.Step();
            m_Logs.Clear();
            Engine.ClickGui("x1");
            Engine.Step();
            Assert.Matches(Hand(Category.Defence), m_Logs.Single());
        }

        /// <summary>Fitness and genes of each genome file of the batch folder, by number.</summary>
        private static List<(float fitness, double[] genes)> ReadBatch(string folder)
        {
            return Enumerable.Range(0, 100).Select(i =>
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "info" + i + ".txt")));
                return (doc.RootElement.GetProperty("f").GetSingle(), doc.RootElement.GetProperty("g").EnumerateArray().Select(g => g.GetDouble()).ToArray());
            }).ToList();
        }

        [Fact]
        public void AiHandlerBreedsTheShippedGenerationAndLoadsBackTheBredOne()
        {
            // The tools write under the data path (the editor's Assets folder) what the resources
            // read: here a copy of the shipped generation, so that the build's stays as shipped.
            string shipped = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "Data", "AI", "Genetic");
            string assets = Path.Combine(m_Folder = Path.Combine(Path.GetTempPath(), "mmaf-tests", Guid.NewGuid().ToString("N")), "Assets");
            string folder = Path.Combine(assets, "Resources", "Data", "AI", "Genetic");
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(shipped))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", Path.Combine(assets, "Resources"));
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", assets);

            var batch = ReadBatch(folder);
            Assert.All(batch, g => Assert.True(g.genes.Length == AiWeight.GeneCount && g.genes.All(x => x >= 0d && x < 2d)));
            Assert.Equal(100, batch.Select(g => string.Join(",", g.genes)).Distinct().Count());
            var handler = new AiHandler();
            for (int i = 0; i < 100; i++)
                handler.SetFitness(i, i);
            Assert.True(handler.StartBreeding());
            var bred = ReadBatch(folder);

            // The ten fittest lead, best first; then, filling the batch, two children of each
            // neighbouring pair of them (the tenth with the first, and round again), each gene its
            // parent's or the other's, moved by at most half a point.
            for (int i = 0; i < 10; i++)
            {
                Assert.Equal(99 - i, bred[i].fitness);
                Assert.Equal(batch[99 - i].genes, bred[i].genes);
            }
            for (int pair = 0; pair < 45; pair++)
            {
                var first = batch[99 - pair % 10].genes;
                var second = batch[99 - (pair + 1) % 10].genes;
                foreach (var child in new[] { bred[10 + 2 * pair], bred[11 + 2 * pair] })
                {
                    Assert.Equal(AiWeight.GeneCount, child.genes.Length);
                    Assert.All(Enumerable.Range(0, child.genes.Length), j => Assert.True(
                        Math.Abs(child.genes[j] - first[j]) <= 0.5d || Math.Abs(child.genes[j] - second[j]) <= 0.5d));
                }
            }
            // Read afresh once the engine drops its loaded assets (as the editor reimports them), the
            // bred generation is the one loaded: ranked the other way round, its first ten lead.
            Engine.Reset();
            handler = new AiHandler();
            for (int i = 0; i < 100; i++)
                handler.SetFitness(i, -i);
            Assert.True(handler.StartBreeding());
            Assert.Equal(bred.Take(10).Select(g => g.genes), ReadBatch(folder).Take(10).Select(g => g.genes));
        }

        private static List<string> Names(List<Skill> skills)
        {
            return skills.Select(s => s.Move.Name).ToList();
        }

        [Fact]
        public void SkillFiltersKeepTheSkillsOfACategoryPartStaminaAndPlace()
        {
            var skills = Data.Instance.Combat.Skills;
            Assert.Equal(new[] { "High Guard", "Parry", "Elbow Block", "Check" }, Names(skills.ByCategory(Category.Defence)));
            Assert.Equal(new[] { "Body Hook", "Leg Kick", "Parry", "Elbow Block", "Spinning Kick" }, Names(skills.ByPart(BodyPart.Torso)));
            Assert.Equal(new[] { "Jab", "High Guard", "Check", "Ground Punch" }, Names(skills.ByStamina(1)));
            Assert.Equal(Names(skills.ByStamina(1)), Names(skills.ByRemainingStamina(1)));
            Assert.Equal(new[] { "Ground Punch" }, Names(skills.ByPool(MovePool.Ground)));
            Assert.DoesNotContain("Ground Punch", Names(skills.ByPool(MovePool.Standing)));
            Assert.Same(skills, skills.ByPosition(CagePosition.Standing));
            Assert.Equal(new[] { "Ground Punch" }, Names(skills.ByPosition(CagePosition.SideMountBottom)));
            Assert.Equal(new[] { BodyPart.Leg, BodyPart.Torso, BodyPart.Head }, new List<Skill> { GetSkill("Leg Kick"), GetSkill("Parry") }.GetAllTargets());

            Assert.Equal(CagePosition.FullMountBottom, CagePosition.FullMountTop.FlipPosition());
            Assert.Equal(CagePosition.HalfGuardTop, CagePosition.HalfGuardBottom.FlipPosition());
            Assert.Equal(CagePosition.Standing, CagePosition.Standing.FlipPosition());
            Assert.True(GetSkill("Ground Punch").Move.Position.IsTop());
            Assert.False(CagePosition.BackMountBottom.IsTop());

            // Precombat secondaries act before the exchange; a stun and no skill do not.
            Assert.True(GetSkill("Cross").IsPrecombat());
            Assert.False(GetSkill("Leg Kick").IsPrecombat());
            Assert.False(((Skill)null).IsPrecombat());

            var deck = new List<Skill> { GetSkill("Jab"), GetSkill("Cross"), GetSkill("Parry") };
            Assert.Equal(new[] { "Parry", "Jab", "Cross" }, Names(deck.AddHandToBottom(2)));
            Assert.Equal(new[] { "Jab", "Cross", "Parry" }, Names(deck.AddToBottom(GetSkill("Parry"))));
        }

        [Fact]
        public void SkillWeightForTheShippedGenomeAddsTargetsAndSecondary()
        {
            // The genome the bench plays: 1.2 a point of damage, 1 of defence, 1.5 and 1 for two and
            // three targets, then attribute and modifier weights per secondary type.
            AiWeight weight = Utilities.LoadJson("Data/AI/ais3").To<GeneticAiInfo>().Weight;
            Assert.Equal(1.2d, weight.Damage);
            Assert.Equal(3 * 1.2d, GetSkill("Jab").CalculateWeight(weight), 6);
            // A critical adds its chance (25%) by the attribute (1) and its multiplier (2) by the modifier (0.5).
            Assert.Equal(5 * 1.2d + 0.25d + 1d, GetSkill("Cross").CalculateWeight(weight), 6);
            Assert.Equal(5 * 1.2d, GetSkill("Cross").CalculateWeight(weight, true, false), 6);
            Assert.Equal(0.25d + 1d, GetSkill("Cross").CalculateWeight(weight, false), 6);
            // Two targets and a stun of 1 turn (0.6); a combo of 1 by the value (0.6).
            Assert.Equal(6 * 1.2d + 1.5d + 0.6d, GetSkill("Leg Kick").CalculateWeight(weight), 6);
            Assert.Equal(4 * 1.2d + 4 * 0.6d, GetSkill("Body Hook").CalculateWeight(weight), 6);
            Assert.Equal(6 * 1.2d + 1.5d + 1d, GetSkill("Spinning Kick").CalculateWeight(weight), 6);
            // Defence by the defence weight; a counter of 2 (0.8) and an evade chance of 30% (0.7).
            Assert.Equal(3d + 1.5d + 2 * 0.8d, GetSkill("Parry").CalculateWeight(weight), 6);
            Assert.Equal(4d + 0.3d * 0.7d, GetSkill("Check").CalculateWeight(weight), 6);
        }

        [Fact]
        public void ThoughtfulAiDropsTheAttacksItSeesBlockedAndKeepsToItsStamina()
        {
            var match = new Match();
            var player = new CombatAi();
            player.Initialise(match.Player);
            player.SetChosen(new List<Skill> { GetSkill("Parry") });
            ComputerAi ai = Data.Instance.Combat.CreateComputerAi(AiType.HardThoughtful, match.Opponent, "ais3");
            Assert.IsType<ThoughtfulAi>(ai);
            ai.SetOpponent(player);
            ai.SetSkills(new List<Skill> { GetSkill("Jab"), GetSkill("Cross"), GetSkill("Leg Kick") });

            // Parry (6.1) on head and torso leaves the jab at -2.5, the cross at 1.15, the leg kick at 3.2.
            match.Opponent.SetStamina(4);
            Assert.Equal(new[] { "Leg Kick" }, Names(ai.ChooseMoves()));
            match.Opponent.SetStamina(5);
            Assert.Equal(new[] { "Leg Kick", "Cross" }, Names(ai.ChooseMoves()));
            var holders = ((ThoughtfulAi)ai).m_MyHolders;
            Assert.Equal(-2.5d, holders[0].ChoiceWeight, 6);
            Assert.Equal("Parry", holders[0].Linked.Single().Skill.Move.Name);
        }

        [Fact]
        public void ComputerAiPlaysOnlyHandsItsStaminaPays()
        {
            var match = new Match();
            ComputerAi ai = Data.Instance.Combat.CreateComputerAi(AiType.Fixed, match.Opponent, "ais3");
            ai.SetSkills(new List<Skill> { GetSkill("Jab"), GetSkill("Cross"), GetSkill("Leg Kick") });
            match.Opponent.SetStamina(4);

            // Of the eight hands, the six of 4 stamina or less; the fixed AI plays the first.
            Assert.Equal(new[] { "Jab", "Leg Kick" }, Names(ai.ChooseMoves()));
            Assert.Equal(6, ai.m_Hands.Count);
            Assert.All(ai.m_Hands, h => Assert.True(h.Skills.Sum(s => s.Stamina) <= 4));

            ai.SetDifficulty(AiType.Hard);
            var chosen = ai.ChooseMoves();
            Assert.Contains(ai.m_Hands, h => h.Skills.SequenceEqual(chosen));

            // With no stamina only the empty hand is left: a bluff.
            match.Opponent.SetStamina(0);
            Assert.Empty(ai.ChooseMoves());
        }

        /// <summary>The effect last spawned under the combat screen's effects, and its sprite.</summary>
        private static string Shown(CombatHudEffects effects)
        {
            Transform fx = effects.transform.GetChild(effects.transform.childCount - 1);
            return fx.name.Replace("(Clone)", string.Empty) + ":" + fx.Find("Img").GetComponent<UnityEngine.UI.Image>().sprite.name;
        }

        private static string PlayTurn(CombatHudEffects effects, string offence, string defence, bool playerOffence)
        {
            var holder = new ExchangeHolder(GetSkill(offence), defence == null ? null : GetSkill(defence), playerOffence);
            effects.PlayFxForTurn(holder, new MoveWinnerInfo(holder));
            return Shown(effects);
        }

        [Fact]
        public void CombatEffectIsChosenForTheExchangeResult()
        {
            var hud = Object.Instantiate(Resources.Load<GameObject>("CombatHud"));
            var effects = hud.GetComponentInChildren<CombatHudEffects>();
            effects.ClearCombos();
            Engine.Step();

            // A winning skill with a secondary shows it on the winner's side.
            Assert.Equal("SecondaryLeft:secondary_critical", PlayTurn(effects, "Cross", "High Guard", true));
            Assert.Equal("SecondaryRight:secondary_critical", PlayTurn(effects, "Cross", "Parry", false));
            // Otherwise a blocked attack, a hit taken, a hit landed, a big hit landed.
            Assert.Equal("MessageRight:blocked", PlayTurn(effects, "Jab", "High Guard", true));
            Assert.Equal("MessageRight:hit", PlayTurn(effects, "Jab", null, false));
            Assert.Equal("MessageLeft:hit", PlayTurn(effects, "Jab", "Check", true));
            Assert.Equal("Message:great", PlayTurn(effects, "Spinning Kick", "Parry", true));

            // A combo counts up its images from its first win, or (on the coin's other side) never does.
            var combo = Enumerable.Range(0, 3).Select(i => PlayTurn(effects, "Body Hook", null, true)).ToList();
            Assert.Contains(string.Join(",", combo), new[]
            {
                "SecondaryLeft:combo_1,SecondaryLeft:combo_2,SecondaryLeft:combo_2",
                "SecondaryLeft:secondary_combo,SecondaryLeft:secondary_combo,SecondaryLeft:secondary_combo",
            });
            Engine.Step();
        }

        [Fact]
        public void EveryCombatEffectPlaysOnTheHudAndGoesWhenDone()
        {
            var hud = Object.Instantiate(Resources.Load<GameObject>("CombatHud"));
            var effects = hud.GetComponentInChildren<CombatHudEffects>();
            Engine.Step();
            int templates = effects.transform.childCount;

            // Damage shows its value (the left winner's offence on the right, as the pairs are stored).
            effects.PlayDamageFx(true, true, 7);
            Transform damage = effects.transform.GetChild(templates);
            Assert.Equal("DamageOffenceRight:7", damage.name.Replace("(Clone)", string.Empty) + ":" + damage.GetComponentInChildren<UnityEngine.UI.Text>().text);
            bool told = false;
            effects.PlayFxForMinigame(SecondaryType.Submission, () => told = true);
            Assert.Equal("Minigame:minigame_submission", Shown(effects));
            effects.PlayFxResult(WinType.KO);
            Assert.Equal("Large:result_ko", Shown(effects));
            effects.PlayFxTurns(1);
            Assert.Equal("Large:turns_1", Shown(effects));
            effects.PlayFxFight();
            Assert.Equal("Large:fight", Shown(effects));
            effects.PlayFxForWinner(false);
            Assert.Equal("Win:lose", Shown(effects));
            effects.PlayFxForTraining(true);
            Assert.Equal("Show:training_winner", Shown(effects));
            // No result image for no win, no turn image past the list, no show for a training loss.
            effects.PlayFxResult(WinType.None);
            effects.PlayFxTurns(9);
            effects.PlayFxForTraining(false);
            Assert.Equal(templates + 7, effects.transform.childCount);

            Assert.True(RunUntil(() => effects.transform.childCount == templates, 60));
            Assert.True(told);

            // A card moves to its panel's exchange slot and back.
            var card = hud.transform.Find("PanelRight/Cards/Card1").GetComponent<CombatObject>();
            card.ParentToExchange(2);
            Assert.Same(hud.transform.Find("PanelRight/Exchange/2"), card.transform.parent);
            card.ParentToOriginal();
            Assert.Same(hud.transform.Find("PanelRight/Cards"), card.transform.parent);
        }

        private static List<string> Playing()
        {
            return PrefabSingleton<Audio>.Instance.GetAllSounds(Audio.Type.Commentary).Select(s => s.name).ToList();
        }

        /// <summary>Raises the event from a frame of the game, and lets its line load.</summary>
        private static void Say(CommType type, object state)
        {
            Engine.RunOnMainThread(() => PrefabSingleton<CommentaryManager>.Instance.GetCommentary(type, state));
            Engine.RunFrames(2);
        }

        [Fact]
        public void CommentaryPlaysALineForTheEventNeverTheSameTwice()
        {
            var commentary = PrefabSingleton<CommentaryManager>.Instance;
            var bigHit = new { DamageDone = 8 };
            var played = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                Say(CommType.Impact, bigHit);
                played.AddRange(Playing());
                commentary.CleanUp();
                Engine.Step();
            }
            // Both big-hit lines once each, then none left.
            Assert.Equal(new[] { "impact_big_1", "impact_big_2" }, played.OrderBy(n => n));

            // A line whose conditions the state misses is not played; Clear frees the used lines.
            Say(CommType.Impact, new { DamageDone = 3 });
            Assert.Empty(Playing());
            commentary.Clear();
            Say(CommType.Impact, bigHit);
            Assert.Single(Playing());

            // While a line plays new events wait, but the end of the match cuts in.
            string current = Playing().Single();
            Say(CommType.Impact, bigHit);
            Assert.Equal(new[] { current }, Playing());
            Say(CommType.MatchEnd, new { KO = true });
            Assert.Equal(new[] { "match_end_ko" }, Playing());
        }
    }
}
