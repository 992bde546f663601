/*
 * Describes the shape of one tutorial as stored in JSON. TutorialTable holds the tutorial-wide
 * fields and an array of TutorialStep entries, each step carrying text, NPC, highlight, input and
 * battle-pause fields. TutorialRepository reads TutorialJson rows and deserializes their data text
 * into a TutorialTable with JsonConvert.
 */
namespace Assets.GameClient.Script.Data
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using VALMEBEX.GameLogic.Data;

    public class TutorialStep
    {
        /// <summary>
        /// These DefaultValue marks match the C# defaults of their types, so a step that leaves a
        /// field out reads the same whether or not the deserializer honours them.
        /// </summary>
        [DefaultValue(0)]
        public int stepId { get; set; }

        public TutorialStepType type { get; set; }

        [DefaultValue(0)]
        public int subtype { get; set; }

        public string content { get; set; }

        [DefaultValue(0)]
        public int npc_id { get; set; }

        [DefaultValue(0)]
        public int npc_back_id { get; set; }

        [DefaultValue(false)]
        public bool npc_rightside { get; set; }

        [DefaultValue(false)]
        public bool npc_clear { get; set; }

        /// <summary>
        /// pos_array, ui_highlights, skip_if_active and the string fields stay null when the JSON
        /// leaves them out, so code reading a step has to handle null for them.
        /// </summary>
        public float[] pos_array { get; set; }

        [DefaultValue(0)]
        public int circle_offset_x { get; set; }

        [DefaultValue(0)]
        public int circle_offset_y { get; set; }

        [DefaultValue(0)]
        public int hand_offset_x { get; set; }

        [DefaultValue(0)]
        public int hand_offset_y { get; set; }

        public string allow_button_name { get; set; }

        public string button { get; set; }

        public string[] ui_highlights { get; set; }

        [DefaultValue(false)]
        public bool scene_change { get; set; }

        [DefaultValue(0f)]
        public float delay { get; set; }

        [DefaultValue(false)]
        public bool remove_screen { get; set; }

        public string[] skip_if_active { get; set; }

        [DefaultValue(false)]
        public bool complete { get; set; }

        [DefaultValue(0)]
        public int battle_pause_frame { get; set; }

        [DefaultValue(false)]
        public bool battle_resume { get; set; }

        [DefaultValue(false)]
        public bool move_main_camera { get; set; }

        public string sound { get; set; }
    }

    public class TutorialTable
    {
        public int prev_id { get; set; }

        public int require_level { get; set; }

        public int require_pvestar { get; set; }

        public int require_clearstage { get; set; }

        public string require_feature { get; set; }

        public string require_scene { get; set; }

        public string require_ui { get; set; }

        public string custom_requirement { get; set; }

        public string custom_requirement_errormsg { get; set; }

        public int league_index { get; set; }

        public bool league_strategycard { get; set; }

        public bool development { get; set; }

        public List<string> metadata { get; set; }

        public int src_hero_id { get; set; }

        public int target_hero_id { get; set; }

        public int combat_frame { get; set; }

        public string finish_packet { get; set; }

        public TutorialStep[] step { get; set; }
    }

    /// <summary>
    /// TutorialJson declares no members of its own. TutorialRepository reads its id and data
    /// members, and data is the JSON text of one TutorialTable.
    /// </summary>
    public class TutorialJson : JsonSQLiteData<int>
    {
    }
}
