/*
 * If the random clip component starts without a clip, loads one clip picked at random from
 * parallel bundle and path lists.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Fabric.RandomAudioClipComponent))]
public class ReloadRandomAudioFromAssetBundle : MonoBehaviour {
	public string[] audioPaths;
	public string[] audioBundles;
	void Start () {
		Fabric.AudioComponent audio = GetComponent<Fabric.RandomAudioClipComponent>();
		if(audio.AudioSource.clip == null)
		{
			// The index is drawn from audioPaths alone, so audioBundles needs at least as many
			// entries.
			int idx = UnityEngine.Random.Range(0, audioPaths.Length);
	    	audio.AudioSource.clip = AssetBundleLoader.Instance.LoadAsset(audioBundles[idx], audioPaths[idx],false)as AudioClip;
		}
        
	}
}
