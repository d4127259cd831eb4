using UnityEngine;

/// <summary>
/// Art for one car, matched by its prefab name.
/// </summary>
[System.Serializable]
public class CarSprite
{
	public string carName;
	public Sprite carSprite;
	public Texture texture;
}
