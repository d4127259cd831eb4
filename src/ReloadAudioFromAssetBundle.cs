/*
 * Fills in an empty Fabric audio clip at Start by loading the configured path from the configured
 * asset bundle.
 */
using UnityEngine;

[RequireComponent(typeof(Fabric.AudioComponent))]
public class ReloadAudioFromAssetBundle : MonoBehaviour {
	public string audioPath;
	public string audioBundle;
	void Start () {
		Fabric.AudioComponent audio = GetComponent<Fabric.AudioComponent>();
		// A clip that is already assigned is kept, and nothing is loaded.
		if(audio.AudioSource.clip == null)
	    	audio.AudioSource.clip = AssetBundleLoader.Instance.LoadAsset(audioBundle, audioPath,false)as AudioClip;
        
	}
}
