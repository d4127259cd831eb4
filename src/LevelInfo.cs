/// <summary>
/// One level's record from the level table. LevelsCSV.GetLevelInfo hands out the stored record,
/// so a caller that changes a field changes it for every later reader until the table is read again.
/// </summary>
[System.Serializable]
public class LevelInfo
{
	public int levelIndex;
	public int enemyCarID;
	public string enviromentName;
	public int fuelCost;
	public GameMode gameMode;
	public MileStone mileStone;

	[UnityEngine.Header("Stars")]
	public int requiredStars;
	public int target1Star;
	public int target2Star;
	public int target3Star;

	[UnityEngine.Header("Rewards")]
	public int reward1star;
	public int reward2star;
	public int reward3star;

	[UnityEngine.Header("Gacha")]
	public int gachaBlueprints;
	public int gachaMagnets;
	public int gachaLightning;
	public int gachaLugnuts;
	public string gachaBlueprintOwner;
}
