/*
 * Holds the player's progress: a day level, a gold level, three rescue levels and the time the
 * level unlocked. The constructor from JSON and ToJSON use the same keys, so a saved node loads
 * back into the same values. GetLevelForType and OnCompleteLevel map the same quest types to the
 * same counters, and every other type maps to the day level.
 */
using System;
using SimpleJSON;

[System.Serializable]
public class PlayerLevel {
	//DAY LEVEL
	public int level;
	public int goldLevel;

	//RESCUES
	public int rescueBlacksmithLevel;
	public int rescueFarmerLevel;
	public int rescueScientistLevel;

	public DateTime unlockLevelDateTime;

	public PlayerLevel() {
		unlockLevelDateTime = UnbiasedTime.Instance.Now();
	}

	public PlayerLevel(JSONNode node) {
		level = node["level"].AsInt;
		goldLevel = node["gold"].AsInt;
		rescueBlacksmithLevel = node["blacksmith"].AsInt;
		rescueFarmerLevel = node["farmer"].AsInt;
		rescueScientistLevel = node["scientist"].AsInt;
		// This parses the "o" round-trip string that ToJSON writes.
		unlockLevelDateTime = DateTime.Parse(node["unlocktime"]);
	}

	public int GetLevelForType(QuestType type) {
		switch (type) {
			case QuestType.COLLECT_GOLD: return goldLevel;
			case QuestType.RESCUE_BLACKSMITH: return rescueBlacksmithLevel;
			case QuestType.RESCUE_FARMER: return rescueFarmerLevel;
			case QuestType.RESCUE_SCIENTIST: return rescueScientistLevel;
			// Any quest type not listed reads the day level, matching OnCompleteLevel's default.
			default: return level;
		}
	}

	//Completing a level advances the progress of its quest type
	public void OnCompleteLevel(QuestType type) {
		switch (type) {
			case QuestType.COLLECT_GOLD: goldLevel++; break;
			case QuestType.RESCUE_BLACKSMITH: rescueBlacksmithLevel++; break;
			case QuestType.RESCUE_FARMER: rescueFarmerLevel++; break;
			case QuestType.RESCUE_SCIENTIST: rescueScientistLevel++; break;
			default: level++; break;
		}
	}

	public JSONNode ToJSON() {
		var node = new JSONClass();
		node["level"] = level.ToString();
		node["gold"] = goldLevel.ToString();
		node["blacksmith"] = rescueBlacksmithLevel.ToString();
		node["farmer"] = rescueFarmerLevel.ToString();
		node["scientist"] = rescueScientistLevel.ToString();
		node["unlocktime"] = unlockLevelDateTime.ToString("o");
		return node;
	}
}
