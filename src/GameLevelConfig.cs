/*
 * Holds the settings for a stage and level. These include cut limits, field type, bonus frequency,
 * the gameplay module, the modificator and a color palette for chunks, shadows, UI and background.
 */
using UnityEngine;

public class GameLevelConfig {
	// stageProperties
	public int maxCuts = 1;
	public bool splashAllowed = false;
	public bool randomizeField = false;
	public int stageNumber;

	// levelProperties

	public int levelNumber;
	public GameplayModule module;

	// other
	public StageModificator modificator;
	public bool manyFonts;
	public int[] okgoodperfect;
	public float defaultBonusFreq ;

	public float bonusFreq ;

	public FieldGenerator.FieldType fieldType;


	public Color chunkmainColor = Color.white;
	public Color chunkcorrectColor = Color.white;
	public Color chunkincorrectColor = Color.white;
	public Color chunkcomboColor = Color.white;
	public Color chunknumberColor = Color.white;
	public Color shadowColor = Color.white;
	public Color subColor = Color.white;
	public Color uiColor = Color.white;
	public Color bgColor = Color.white;
	public Color pauseColor = Color.white;



	/// <summary>
	/// module and modificator have no initializers, so these checks always pass. A new config
	/// therefore always starts with a GameplayModuleClassic and a fresh StageModificator.
	/// </summary>
	public GameLevelConfig(){
		if (module == null) {
			module = new GameplayModuleClassic();
		}
		if (modificator == null) {
			modificator = new StageModificator();

		}

	}

}
