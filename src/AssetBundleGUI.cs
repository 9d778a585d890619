using UnityEngine;

/// <summary>
/// The download screen's widgets; the scene sets them.
/// </summary>
public class AssetBundleGUI : MonoBehaviour
{
	public UILabel timeLabel;
	public UILabel stateLabel;
	public UISlider slider;

	public void setDEBUG_Tme(float time)
	{
		timeLabel.text = Mathf.FloorToInt(time).ToString();
	}

	public void updateDownloadState(string state)
	{
		stateLabel.text = state;
	}

	public void updateSlider(float progress)
	{
		slider.value = progress;
	}
}
