/*
 * Loops the slider from empty to full once each second as a busy indicator.
 */
using UnityEngine;

public class Loading_Bar_Network : MonoBehaviour 
{
	public UISlider slider;

	private float fTime = 0f;

	void Start () 
	{
	
	}
	
	void Update () 
	{
		fTime += Time.deltaTime;

		if(fTime >= 1f)
		{
			fTime = 0f;
		}

		slider.sliderValue = fTime;
	}
}
