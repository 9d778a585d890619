// Stand-in for the NGUI widgets the scripts use. Each prints "<object name>: <value>" when its value
// changes: that is the stand-in's drawing.
using System;
using UnityEngine;

public class UITexture : MonoBehaviour
{
	private Texture texture;

	public Texture mainTexture
	{
		get { return texture; }
		set { if (value != texture) Console.WriteLine(name + ": " + value.name); texture = value; }
	}
}

public class UILabel : MonoBehaviour
{
	private string label;

	public string text
	{
		get { return label; }
		set { if (value != label) Console.WriteLine(name + ": " + value); label = value; }
	}
}

public class UISlider : MonoBehaviour
{
	private float sliderValue;

	public float value
	{
		get { return sliderValue; }
		set { if (value != sliderValue) Console.WriteLine(name + ": " + value); sliderValue = value; }
	}
}
