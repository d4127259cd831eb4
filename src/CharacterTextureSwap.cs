/*
 * Sets this object's RawImage texture to the first carSprites entry matching either the player's
 * current car object name or the level's enemy car. With no match the texture stays unchanged, and
 * fireOnce stops later enables after one completed pass.
 */
using UnityEngine;
public class CharacterTextureSwap : MonoBehaviour
{
    public bool checksEnemyCar;
    public CarSprite[] carSprites;
    public bool fireOnce;
    bool hasFired;
    void OnEnable()
    {
        if (fireOnce)
        {
            if (hasFired)
                return;
        }
        UnityEngine.UI.RawImage img = GetComponent<UnityEngine.UI.RawImage>();

        string carName = string.Empty;

        if (!checksEnemyCar && Global.CurrentCarObject == null)
        {
            Debug.LogWarning("No car selected");
            return;
        }


        if (!checksEnemyCar && Global.CurrentCarObject != null)
        {
            carName = Global.CurrentCarObject.name;
        }
        else if (checksEnemyCar)
        {
            carName = Garage.instance.cars[Global.CurrentLevelInfo.enemyCarID].carPrefabName;
        }

        for (int i = 0; i < carSprites.Length; i++)
        {
            if (carName == carSprites[i].carName)
            {
                img.texture = carSprites[i].texture;
                break;
            }
        }

        hasFired = true;
    }

}
