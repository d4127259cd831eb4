/*
 * Offers a button that deletes downloaded bundle files and cleans Unity's cache, and removes
 * itself when OTA is forced off.
 */
using UnityEngine;

public class ClearOTACacheButton : MonoBehaviour
{
    void Start()
    {
        if (AssetBundleLoader.Instance.forceNoOTA)
        {
            Destroy(gameObject);
        }
    }

    public void ClearOTACache()
    {
        AssetBundleLoader.Instance.ClearAllFiles();
        Debug.Log("Clearing cache: " + Caching.CleanCache());
    }
}
