/*
 * On Awake, swaps the UITexture's texture for the named texture from the named bundle, only if
 * that bundle was downloaded.
 */
using UnityEngine;

public class UitextureReplacer : MonoBehaviour
{

	private UITexture uiTexture;
	public string texName;
	public string bundleName;

	void Awake()
	{
		uiTexture = GetComponent<UITexture>();
		if (uiTexture == null) return;

		if (BundleDownloader.Instance.getIfBundleWasDownloaded(bundleName) == false)
		{
			return;
		}
		
		Texture tex = (Texture)BundleDownloader.Instance.getObjectFromBundle (bundleName, texName);
		if (tex == null) return;
		
		uiTexture.mainTexture = tex;
	}
}
