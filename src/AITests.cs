/*
 * Runs a hand-driven test of the combat AIs in a Unity scene. Awake builds one Match and puts a
 * CombatAi on the Player side, standing in for the human, and a ComputerAi on the Opponent side.
 * It links the two AIs as each other's opponent and gives each a state and a generated skill set.
 * OnGUI lets the tester tick which left skills form the player's choice, edit both staminas,
 * switch the right AI's type, and regenerate or flip sides, and it shows the right AI's weighted
 * candidates and final choice. RunBasic, started from Space or the run buttons, feeds the ticked
 * skills to the left AI and logs the right AI's picks.
 */
using UnityEngine;
using System.Collections.Generic;
using LanbeTia.Unity.Mmaf;
using LanbeTia.Unity;

public class AITests : MonoBehaviour {

    Match m_Match;
    CombatAi m_LeftAI;
    ComputerAi m_RightAI;
    AiType m_Type;

    List<Skill> m_LeftSkills;
    List<Skill> m_RightSkills;

    /// <summary>
    /// Left and right always hold opposite categories, because Flip States swaps both together. The
    /// headers draw green for Defence and red for Offence.
    /// </summary>
    Category m_LeftState = Category.Defence;
    Category m_RightState = Category.Offence;

    /// <summary>
    /// Raw text of the stamina fields, kept even when it is not a number so the field shows what
    /// was typed; Awake parses the initial "6" for both sides.
    /// </summary>
    string m_LeftStamina = "6";
    string m_RightStamina = "6";

    const float SkillWidth = 120f;
    const float SkillHeight = 80f;

    List<int> m_RunTimes;

    /// <summary>
    /// Ticking entry i puts m_LeftAI.Skills[i] into the faked player choice, and only the first
    /// entry starts ticked.
    /// </summary>
    List<bool> m_Toggles = new List<bool>() { true, false, false };

    void Awake() {
        m_Match = new Match();
        m_Match.Player.RegainStamina(int.Parse(m_LeftStamina));
        m_Match.Opponent.RegainStamina(int.Parse(m_RightStamina));

        var skills = new List<Skill>();

        // Both fighters are initialised with the same empty list; their skills come later from
        // RegenerateSkills.
        m_Match.Player.Initialise(skills);
        m_Match.Opponent.Initialise(skills);

        m_LeftAI = new CombatAi();
        m_LeftAI.Initialise(m_Match.Player);

        m_Type = AiType.HardThoughtful;
        m_RightAI = Data.Instance.Combat.CreateComputerAi(m_Type, m_Match.Opponent, "ais3");

        // Linking goes both ways, and SetAI repeats it whenever the right AI is replaced, since
        // the left AI would otherwise keep the old instance.
        m_LeftAI.SetOpponent(m_RightAI);
        m_RightAI.SetOpponent(m_LeftAI);

        m_LeftSkills = new List<Skill>();
        m_RightSkills = new List<Skill>();

        m_LeftAI.SetState(m_LeftState);
        m_RightAI.SetState(m_RightState);

        // Skills are generated only after SetState, so GetSkills runs with each side's category
        // already set.
        RegenerateSkills(true);
        RegenerateSkills(false);
        
        m_RunTimes = new List<int>() { 1, 10, 100, 1000, 10000 };
    }



    void Update() {
        if (Input.GetKeyDown(KeyCode.Space)) {
            RunBasic(1);
        }
    }


    //==========================================================================================

    void RunBasic(int times) {
        // Each run rebuilds the player choice from the current toggles, so ticking boxes between
        // runs changes what the right AI answers.
        for (int run = 0; run < times; run++) {

            // Fake a player choice
            var choices = new List<Skill>();
            var playerChances = new List<Skill>();
            for (int i = 0; i < m_Toggles.Count; i++) {
                if (m_Toggles[i]) {
                    playerChances.Add(m_LeftAI.Skills[i]);
                }
            }

            // Give player choice to fake guy
            m_LeftAI.SetChosen(playerChances);



            // Get AI choices
            choices = m_RightAI.ChooseMoves();
            // Move names are joined with no separator, so picks Jab and Block log as JabBlock.
            string line = string.Empty;
            for (int i = 0; i < choices.Count; i++) {
                line += choices[i].Move.Name;
            }
            Debug.Log(line);
        }
    }

    //==========================================================================================
    #region GUI
    //==========================================================================================

    void OnGUI() {
        
        
        // The top row holds the toggles, the left and right skill columns and the weighted panel;
        // the bottom row holds the control buttons and the right AI's chosen skills.
        GUILayout.BeginHorizontal();
        
        GUILayout.BeginVertical(GUILayout.Width(15f));

        GUILayout.Space(50f);
        for (int i = 0; i < m_Toggles.Count; i++) {
            // Each toggle is as tall as a skill box, so toggle i sits beside left skill i.
            bool toggle = GUILayout.Toggle(m_Toggles[i], string.Empty, GUILayout.Height(SkillHeight));
            m_Toggles[i] = toggle;
        }
        GUILayout.EndVertical();
        
        GUILayout.BeginVertical(GUILayout.Width(SkillWidth));
        GUILayout.BeginHorizontal();
        GUILayout.Box("Left".Recolour(m_LeftState == Category.Defence ? Color.green : Color.red));
        var val = GUILayout.TextField(m_LeftStamina.ToString());
        int amount = 0;
        m_LeftStamina = val;
        // Stamina is pushed to the fighter on every GUI pass where the text parses; an empty or
        // non-numeric field leaves the last valid stamina in place.
        if (int.TryParse(val, out amount)) {
            m_LeftAI.Fighter.SetStamina(amount);
        }
        GUILayout.EndHorizontal();

        for (int i = 0; i < m_LeftAI.Skills.Count; i++) {
            CreateSkill(m_LeftAI.Skills[i], Color.white);
        }
        GUILayout.EndVertical();


        GUILayout.BeginVertical(GUILayout.Width(SkillWidth));

        GUILayout.BeginHorizontal();
        GUILayout.Box("Right".Recolour(m_RightState == Category.Defence ? Color.green : Color.red));
        val = GUILayout.TextField(m_RightStamina.ToString());
        amount = 0;
        m_RightStamina = val;
        if (int.TryParse(val, out amount)) {
            m_RightAI.Fighter.SetStamina(amount);
        }
        GUILayout.EndHorizontal();

        for (int i = 0; i < m_RightAI.Skills.Count; i++) {
            CreateSkill(m_RightAI.Skills[i], Color.white);
        }
        GUILayout.EndVertical();

        GUILayout.Space(25f);

        GUILayout.BeginVertical();
        GUILayout.Box("Weighted");
        // The row is sized to fit every hand side by side, for example three hands give 360
        // pixels.
        GUILayout.BeginHorizontal(GUILayout.Width(m_RightAI.m_Hands.Count * SkillWidth));

        // Types before Thoughtful show the weighted hands; the rest are drawn as ThoughtfulAi
        // holders, so this depends on the enum's order.
        if (m_Type < AiType.Thoughtful) {
            for (int i = 0; i < m_RightAI.m_Hands.Count; i++) {

                GUILayout.BeginVertical(GUILayout.Width(SkillWidth));
                // List == compares references, so a hand is green only when its Skills list is the
                // very list the AI chose.
                var col = m_RightAI.m_Hands[i].Skills == m_RightAI.m_Chosen ? Color.green : Color.white;

                GUILayout.Box(m_RightAI.m_Hands[i].GetValues(col));
                for (int x = 0; x < m_RightAI.m_Hands[i].Skills.Count; x++) {

                    CreateSkill(m_RightAI.m_Hands[i].Skills[x], col);

                }
                GUILayout.EndVertical();
            }
        } else {

            // as yields null for any right AI that is not a ThoughtfulAi, and the null check then
            // leaves the panel empty.
            var thoughtful = m_RightAI as ThoughtfulAi;

            if (thoughtful != null && thoughtful.m_MyHolders != null) {
                for (int i = 0; i < thoughtful.m_MyHolders.Count; i++) {
                    GUILayout.BeginVertical(GUILayout.Width(SkillWidth));
                    var col = thoughtful.m_Chosen.Contains(thoughtful.m_MyHolders[i].Skill) ? Color.green : Color.white;

                    // Shows the holder's weight and its choice weight rounded to two decimals, for
                    // example 0.456 as 0.46; linked skills below carry only their own weight.
                    GUILayout.Box(thoughtful.m_MyHolders[i].Weight + " - "+ thoughtful.m_MyHolders[i].ChoiceWeight.ToString("N2").Recolour(col));

                    CreateSkill(thoughtful.m_MyHolders[i].Skill, col);

                    for(int j = 0;j<thoughtful.m_MyHolders[i].Linked.Count;j++) {
                        GUILayout.Box(thoughtful.m_MyHolders[i].Linked[j].Weight.ToString());
                        CreateSkill(thoughtful.m_MyHolders[i].Linked[j].Skill, Color.white);
                    }
                    
                    GUILayout.EndVertical();
                }
            }
            
        }
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();

        GUILayout.EndHorizontal();
        
        GUILayout.Space(20f);

        GUILayout.BeginHorizontal();

        GUILayout.BeginVertical();
        // One button per AiType value; pressing one replaces only the right AI, through SetAI.
        var types = Utilities.GetValues<AiType>();
        GUILayout.BeginHorizontal(GUILayout.Width(types.Count * 100));
        for (int i = 0; i < types.Count; i++) {
            if (GUILayout.Button(types[i].ToString())) {
                SetAI(types[i]);
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal(GUILayout.Width(m_RunTimes.Count * 100));
        for (int i = 0; i < m_RunTimes.Count; i++) {
            // Each press runs that many rounds inside a single GUI event and logs one line per
            // round, so x10000 writes ten thousand log lines.
            if (GUILayout.Button("x"+m_RunTimes[i])) {
                RunBasic(m_RunTimes[i]);
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if(GUILayout.Button("Regen Left", GUILayout.Width(SkillWidth))) {
            RegenerateSkills(true);
        }
        if (GUILayout.Button("Regen Right", GUILayout.Width(SkillWidth))) {
            RegenerateSkills(false);
        }
        if (GUILayout.Button("Flip States", GUILayout.Width(SkillWidth))) {
            if (m_LeftState == Category.Defence) {
                m_LeftState = Category.Offence;
                m_RightState = Category.Defence;
            }
            else {
                m_LeftState = Category.Defence;
                m_RightState = Category.Offence;
            }

            m_LeftAI.SetState(m_LeftState);
            m_RightAI.SetState(m_RightState);
            
            RegenerateSkills(true);
            RegenerateSkills(false);

        }
        GUILayout.EndHorizontal();
        
        GUILayout.EndVertical();

        GUILayout.BeginVertical(GUILayout.Width(SkillWidth));
        GUILayout.Box("Chosen");
        for (int i = 0; i < m_RightAI.m_Chosen.Count; i++) {
            CreateSkill(m_RightAI.m_Chosen[i], Color.yellow);
        }
        // An empty choice from the right AI is shown as a BLUFF box in place of skills.
        if (m_RightAI.m_Chosen.Count == 0) {
            GUILayout.Box("BLUFF".Recolour(Color.yellow), GUILayout.Height(SkillHeight), GUILayout.Width(SkillWidth));
        }

        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }
    
    /// <summary>
    /// Draws one fixed-size box per skill holding name, targets, value and stamina, then any
    /// secondary effect, all tinted with color and followed by a 5-pixel gap.
    /// </summary>
    void CreateSkill(Skill skill, Color color) {
        string value = skill.Move.Name + "\n";

        // Targets are comma-joined with a line break only after the last, so Head and Body give
        // "Head, Body\n"; with no targets the value line follows the name directly.
        for (int i = 0; i < skill.Move.Targets.Count; i++) {
            value += skill.Move.Targets[i];
            if (i + 1 == skill.Move.Targets.Count) {
                value += "\n";
            }
            else {
                value += ", ";
            }
        }

        var catCol = Color.red;
        if (skill.Move.Category == Category.Defence) {
            catCol = Color.green;
        }

        // Only the V label takes the category colour, green for Defence and red for anything else,
        // before the whole text is tinted.
        value += ("V".Recolour(catCol) + " - " + skill.Value + ", S - " + skill.Stamina + "\n");

        var secondary = skill.Secondary;
        if (secondary.Attribute != SecondaryType.None) {
            value += secondary.Attribute + "\n" + secondary.Value1;
            // Value2 appears only when positive, so a zero or negative Value2 shows Value1 alone.
            if (secondary.Value2 > 0) {
                value += ", " + secondary.Value2;
            }
        }
        
        value = value.Recolour(color);
        GUILayout.Box(value, GUILayout.Height(SkillHeight), GUILayout.Width(SkillWidth));

        GUILayout.Space(5f);
    }

    /// <summary>
    /// Builds a fresh right AI of the chosen type for the same Opponent fighter, then restores
    /// links, state and the last generated right skills, so switching type keeps the hand under
    /// test instead of dealing a new one.
    /// </summary>
    void SetAI(AiType type) {
        m_Type = type;
        m_RightAI = Data.Instance.Combat.CreateComputerAi(type, m_Match.Opponent, "ais3");
        m_RightAI.SetDifficulty(type);
        m_RightAI.Initialise(m_Match.Opponent);
        m_LeftAI.SetOpponent(m_RightAI);
        m_RightAI.SetOpponent(m_LeftAI);
        m_RightAI.SetState(m_RightState);

        m_RightAI.SetSkills(m_RightSkills);
    }

    /// <summary>
    /// Asks the side's AI for a new skill set and assigns it back, keeping the list in the field so
    /// SetAI can hand the same right set to a replacement AI.
    /// </summary>
    void RegenerateSkills(bool isLeft) {
        if (isLeft) {
            m_LeftSkills = new List<Skill>();
            m_LeftSkills = m_LeftAI.GetSkills(false);
            m_LeftAI.SetSkills(m_LeftSkills);
        }
        else {
            m_RightSkills = new List<Skill>();
            m_RightSkills = m_RightAI.GetSkills(false);
            m_RightAI.SetSkills(m_RightSkills);
        }
    }

    #endregion
    //==========================================================================================
}
