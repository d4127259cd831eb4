/*
 * Sets this object's UI Image to the art of a car chosen on enable: the player's current car
 * object, the level's enemy car, or the garage's selected car when checksCurrentCarIndex is set. A
 * matching entry's sprite is used when present; otherwise a texture is loaded from an asset bundle
 * and wrapped in a new sprite. With fireOnce set, later enables do nothing after one completed
 * pass.
 */
using UnityEngine;

public class CharacterArtSwap : MonoBehaviour
{
    public bool checksEnemyCar;
    public CarSprite[] carSprites;
    public bool fireOnce;
    bool hasFired;
    public bool checksCurrentCarIndex;

    public void OnEnable()
    {
        if (fireOnce)
        {
            if (hasFired)
                return;
        }
        UnityEngine.UI.Image img = GetComponent<UnityEngine.UI.Image>();

        string carName = string.Empty;

        // Without a current car object this returns before checksCurrentCarIndex is considered,
        // and without setting hasFired, so a later enable retries.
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

        if (checksCurrentCarIndex)
        {
            // The garage's selected car overrides either name chosen above.
            carName = Garage.instance.cars[Garage.instance.CurrentCarIndex()].carPrefabName;
        }

        for (int i = 0; i < carSprites.Length; i++)
        {
            if (carName == carSprites[i].carName)
            {
                if (carSprites[i].carSprite != null)
                {
                    img.sprite = carSprites[i].carSprite;
                }
                else
                {
                    // The bundle asset name is the car name with "Character" replaced by "HS"; if
                    // no texture loads, the sprite stays unchanged.
                    string spriteName = carSprites[i].carName.Replace("Character", "HS");

                    Texture2D texture = AssetBundleLoader.Instance.LoadAsset("uisprites", spriteName, false) as Texture2D;
                    if (texture != null)
                    {
                        // The sprite covers the whole texture, with its pivot at the centre.
                        img.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    }
                }
                break;
            }
        }

        // Set even when no entry matched, so with fireOnce a miss is not retried.
        hasFired = true;
    }
}
