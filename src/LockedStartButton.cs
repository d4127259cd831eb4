/*
 * Keeps the attached button disabled until a level is chosen, checking every frame that
 * Global.CurrentLevelInfo exists and has a non-negative levelIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedStartButton : MonoBehaviour
{
    private Button button;

    void Start()
    {
        button = GetComponent<Button>();
    }

    void Update()
    {
        if (Global.CurrentLevelInfo == null)
        {
            button.interactable = false;
        }
        else
        {
            button.interactable = Global.CurrentLevelInfo.levelIndex >= 0;
        }
    }
}
