using UnityEngine;

// Attach this to a GUIText to make a frames/second indicator.
//
// It calculates frames/second over each updateInterval,
// so the display does not keep changing wildly.
//
// It is also fairly accurate at very low FPS counts (<10).
// We do this not by simply counting frames per interval, but
// by accumulating FPS for each frame. This way we end up with
// correct overall FPS even if the interval renders something like
// 5.5 frames.

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	UILabel uiLabel;

	void Start()
	{
		if( !guiText )
		{
			uiLabel = GetComponent<UILabel>();
			if(!uiLabel) {
				Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
				enabled = false;
				return;
			}
		}
		timeleft = updateInterval;
		if(uiLabel != null)
			uiLabel.text = "here...";
		else
			guiText.text = string.Empty;
	}

	void Update()
	{
		timeleft -= Time.deltaTime;
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			float fps = accum/frames;

			string format = System.String.Format("{0:F2} FPS",fps);

			if(uiLabel != null)
				uiLabel.text = format;
			else
				guiText.text = format;
	
			if(fps < 10)
				if(uiLabel != null) uiLabel.color = Color.red;
				else this.guiText.material.color = Color.red;
			else
				if(fps < 30) 
					if(uiLabel != null) uiLabel.color = Color.yellow;
				else this.guiText.material.color = Color.yellow;
			else
				if(uiLabel != null) uiLabel.color = Color.green;
				else this.guiText.material.color = Color.green;

			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}
}
