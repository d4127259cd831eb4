using UnityEngine;

/// <summary>
/// The blueprint icon for one car, matched by its prefab name.
/// </summary>
[System.Serializable]
public class BlueprintSprite
{
	public string carName;
	public Sprite blueprintSprite;
}
