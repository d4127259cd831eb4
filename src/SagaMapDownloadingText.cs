using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes the downloading text disappear once the level assets have downloaded.
/// </summary>
public class SagaMapDownloadingText : MonoBehaviour
{
	public Text percentText;

	private GameObject[] objectsToEnableWhileDownloading;
	private float loadPercent;
	private bool? childrenActive;

	[Header("Exclusion Objects")]
	public GameObject[] exclusionObjects;

	void Start()
	{
		//Cache all the child objects
		objectsToEnableWhileDownloading = new GameObject[transform.childCount];
		for(int i = 0; i < transform.childCount; i++)
		{
			objectsToEnableWhileDownloading[i] = transform.GetChild(i).gameObject;
		}
		loadPercent = AssetBundleLoader.Instance.nonTutorialLoadProgress;
	}

	private void Update()
	{
		//If the bundles have downloaded then disable the UI
		if(AssetBundleLoader.Instance.bundlesDownloaded || AssetBundleLoader.Instance.displayNoInternetMessage || AssetBundleLoader.Instance.displayDownloadConfirmationMessage ||
		   AssetBundleLoader.Instance.displayLoadingInsteadOfDownloading || !AssetBundleLoader.Instance.jsonDownloaded || (OtaLoadScreen.instance && OtaLoadScreen.instance.gameObject.activeSelf))
		{
			SetChildrenActive(false);
		}
		else
		{
			//only if all the exclusion objects are inactive, then show the button, all the children are active
			bool showChildren = true;
			// One active exclusion object is enough to hide the children.
			for(int e = 0; e < exclusionObjects.Length; e++)
			{
				if(exclusionObjects[e].activeInHierarchy)
				{
					showChildren = false;
					break;
				}
			}
			SetChildrenActive(showChildren);
			float targetLoadPercent = AssetBundleLoader.Instance.nonTutorialLoadProgress;
			// Frame-rate independent easing: each second closes 90% of the remaining gap, e.g.
			// from 0.2 toward 0.8 the value reaches 0.74 after one second.
			loadPercent = Mathf.Lerp(loadPercent, targetLoadPercent, 1f - Mathf.Pow(0.1f, Time.deltaTime));

			// Truncates rather than rounds, so 0.999 shows 99% until the value reaches 1.
			percentText.text = ((int)(loadPercent * 100)).ToString() + "%";
		}
	}

	/// <summary>
	/// Sets all the children active and inactive, if the value changes
	/// </summary>
	private void SetChildrenActive(bool active)
	{
		var wasActive = childrenActive.GetValueOrDefault();
		// The first call always applies, because a null childrenActive has no previous state to
		// compare against.
		if(wasActive != active || !childrenActive.HasValue)
		{
			// Without this the children would be toggled again on every frame.
			for(int i = 0; i < objectsToEnableWhileDownloading.Length; i++)
			{
				objectsToEnableWhileDownloading[i].SetActive(active);
			}
		}
	}
}
