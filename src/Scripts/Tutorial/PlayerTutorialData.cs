/*
 * Holds the player's tutorial progress, a step, a checkpoint and four enable flags, and converts
 * it to and from a SimpleJSON object. The JSON keys drop the "_enabled" suffix of the field names,
 * so LoadData and ToJSON must use the same key strings.
 */
using System;
using SimpleJSON;

[Serializable]
public class PlayerTutorialData
{
	public int step;
	public int checkpoint;
	public bool tutorial_herreria_enabled;
	public bool tutorial_helipuerto_enabled;
	public bool tutorial_granja_enabled;
	public bool tutorial_laboratorio_enabled;

	public PlayerTutorialData()
	{
		step = 0;
		checkpoint = 0;
		// A new player starts at step 0 and checkpoint 0 with every flag on.
		tutorial_herreria_enabled 		= true;
		tutorial_helipuerto_enabled 	= true;
		tutorial_granja_enabled 		= true;
		tutorial_laboratorio_enabled 	= true;
	}

	public void LoadData(string json)
	{
		// If the text is not a JSON object, the cast gives null and the next line throws.
		JSONClass data	= SimpleJSON.JSON.Parse(json) as JSONClass;
		step 			= data["step"].AsInt;
		checkpoint 		= data["checkpoint"].AsInt;
		// ToJSON writes every value as a string, so these accessors parse that text back into
		// numbers and booleans.
		tutorial_herreria_enabled 		= data["tutorial_herreria"].AsBool;
		tutorial_helipuerto_enabled 	= data["tutorial_helipuerto"].AsBool;
		tutorial_granja_enabled 		= data["tutorial_granja"].AsBool;
		tutorial_laboratorio_enabled 	= data["tutorial_laboratorio"].AsBool;
	}

	public JSONClass ToJSON()
	{
		return new JSONClass
		{
			["step"]		= step.ToString(),
			["checkpoint"]	= checkpoint.ToString(),
			["tutorial_herreria"]		= tutorial_herreria_enabled.ToString(),
			["tutorial_helipuerto"]		= tutorial_helipuerto_enabled.ToString(),
			["tutorial_granja"]			= tutorial_granja_enabled.ToString(),
			["tutorial_laboratorio"]	= tutorial_laboratorio_enabled.ToString()
		};
	}
}
