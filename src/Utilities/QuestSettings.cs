using System;

namespace Utilities
{
    [Serializable]
    public class QuestSettings
    {
        public string action;
        public int amount;

        // Set by QuestsManager when the quests screen asks for the list.
        public QuestState QuestState { get; set; }
        public int QuestNumber { get; set; }
    }
}
