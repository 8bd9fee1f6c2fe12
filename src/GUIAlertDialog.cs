/*
 * Shows one modal alert drawn with immediate-mode GUI. ShowAlertDialog creates the host object on
 * first use, stores the texts and handler on the shared instance, sets showingAlert and disables
 * the main UICamera so NGUI ignores input. OnGUI draws a dimmed backdrop, the title, the message
 * and one or two buttons each frame. A click clears showingAlert; 0.2 seconds later a coroutine
 * re-enables the camera, clears AlertBoxDialog.AlertOnScreen and calls the handler with 0 or 1.
 */
using UnityEngine;
using System;
using System.Collections;

public class GUIAlertDialog : MonoBehaviour {
	private const float width=0.5f;
    private const float height=0.5f;
	
	public static bool showingAlert { get; private set; }
	
	private string buttonText1;
	private string buttonText2;
	private string caption;
	private string message;
	
	private static UICamera lastUICamera;
	private static GameObject alertObject;
	private static GUIAlertDialog instance;
	
	private Texture2D backgroundOffWhite;
	private Texture2D backgroundHalfBlack;
	private Texture2D backgroundWhite;
	private Texture2D backgroundLightGray;
	
	private Action<int> onSelected;
	
	public static bool ShowAlertDialog(string caption, string message, string button1, string button2="", Action<int> resultHandler=null) {
		if(alertObject==null) {
			alertObject = new GameObject("AlertDialog");
			instance = alertObject.AddComponent<GUIAlertDialog>();
		}
		
		// A second alert is refused while one is up: the caller gets false and its handler is
		// never called.
		if(showingAlert) {
			Debug.Log ("Alert already present!");
			return false;
		}
		instance.caption = caption;
		instance.message = message;
		instance.buttonText1 = button1;
		instance.buttonText2 = button2;
		showingAlert = true;
		instance.onSelected = resultHandler;
		
		if(UICamera.mainCamera!=null) {
			// Kept so that delayedResult can re-enable this same camera after the alert closes.
			lastUICamera = UICamera.mainCamera.GetComponent<UICamera>();
			if(lastUICamera!=null) {
				lastUICamera.enabled = false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// A dialog component placed in the scene becomes the host that ShowAlertDialog reuses; a copy
	/// on a different object only logs a message.
	/// </summary>
	void Awake() {
		if(alertObject==null) {
			alertObject = gameObject;
		instance = this;
		} else 
		if (alertObject!=gameObject) {
			Debug.Log ("Only one instance of GUIAlertDialog allowed - remove the one on " + gameObject.name);
			return;
		}
	}
	
	public static Texture2D createTexture(Color color) {
		Texture2D texture = new Texture2D(1,1);
		texture.SetPixel(0,0,color);
		texture.Apply();
		return texture;
	}
	
	void Start() {
		backgroundOffWhite = createTexture(new Color(0.95f,0.95f,0.95f));
		backgroundWhite = createTexture(Color.white);
		backgroundHalfBlack = createTexture(new Color(0,0,0,0.5f));
		backgroundLightGray = createTexture(new Color(0.9f,0.9f,0.9f));
	}

	private void result(int b) {
		// Cleared at once so OnGUI stops drawing and no second click registers, while the handler
		// waits for the coroutine.
		showingAlert = false;
		StartCoroutine(delayedResult(b));
	}
	
	IEnumerator delayedResult(int r) {
		// wait a moment before continuing
		yield return new WaitForSeconds(0.2f);
		// The handler is taken and cleared, and the camera reference dropped, before the handler
		// runs, so a handler may open a new alert with its own callback.
		Action<int> selected = onSelected;
		onSelected=null;
		if(lastUICamera!=null) {
			lastUICamera.enabled = true;
		}
		lastUICamera = null;
		
		AlertBoxDialog.AlertOnScreen = false;
		if(selected!=null) {
			selected(r);
		}
	}
	
    void OnGUI() {
		if(!showingAlert)
			return;
		
		AlertBoxDialog.AlertOnScreen = true;
		
		string b1 = buttonText1;
		string b2 = buttonText2;
		
		// When the first label is empty, the second label moves into the first slot, so a lone
		// button always reports result 0.
		if ((b1==null) || (b1.Length==0))
		{
			b1 = buttonText2;
			b2 = string.Empty;
			if(b1==null) b1=string.Empty;
		}
		
		// The dialog takes half of each screen side but at least 250 pixels; on a 400x300 screen
		// it is 250x250, placed at (75,25).
		float w = Mathf.Max(Screen.width*width, 250);
		float h = Mathf.Max(Screen.height*height, 250);
		Rect alertDialogRect = new Rect((Screen.width-w)/2,(Screen.height-h)/2,w,h);
		// Buttons sit in the bottom sixth of the dialog, 40% of its width, 10 pixels in from the
		// left or right edge and raised 10 pixels.
		Rect b1rect = new Rect(alertDialogRect.x+10,alertDialogRect.y+5*(alertDialogRect.height/6)-10,alertDialogRect.width*0.4f, alertDialogRect.height/6);
		Rect b2rect = new Rect(alertDialogRect.x+alertDialogRect.width-alertDialogRect.width*0.4f-10,alertDialogRect.y+5*(alertDialogRect.height/6)-10,alertDialogRect.width*0.4f, alertDialogRect.height/6);
		if((b2==null) || (b2.Length==0)) {
			b1rect.x=alertDialogRect.center.x-b1rect.width/2;
		}
		Rect titleRect = new Rect(alertDialogRect.x, alertDialogRect.y, alertDialogRect.width,alertDialogRect.height/6);
		Rect messageRect = new Rect(alertDialogRect.x+10, titleRect.yMax+10, alertDialogRect.width-20, b1rect.y-titleRect.yMax-20);
		
		GUIStyle labelStyle = GUI.skin.label;
		GUIStyle backgroundStyle = GUI.skin.box;
		GUIStyle buttonStyle = GUI.skin.button;
		
		labelStyle.normal.textColor = Color.black;
		labelStyle.normal.background = backgroundWhite;
		// The font scales with screen width: size 15 at 400 pixels wide, capped at 24. Buttons use
		// three quarters of that size.
		labelStyle.fontSize = (int)Mathf.Min(15*Screen.width/400f, 24);
		buttonStyle.fontSize = labelStyle.fontSize*3/4;
		
		labelStyle.fontStyle = FontStyle.Bold;
		labelStyle.alignment = TextAnchor.MiddleCenter;
		backgroundStyle.normal.background = backgroundHalfBlack;
		GUI.Box(new Rect(0,0,Screen.width, Screen.height), GUIContent.none, backgroundStyle);
		
		backgroundStyle.normal.background = backgroundOffWhite;
		GUI.Box(alertDialogRect, GUIContent.none, backgroundStyle);
		
		labelStyle.padding = new RectOffset(0,0,0,0);
		GUI.Box(titleRect, caption, labelStyle);
		labelStyle.fontStyle = FontStyle.Normal;
		labelStyle.wordWrap = true;
		labelStyle.padding = new RectOffset(10,10,10,10);
		GUI.Label(messageRect, message, labelStyle);
		
		buttonStyle.normal.textColor = Color.blue;
		buttonStyle.normal.background = backgroundWhite;
		buttonStyle.active.textColor = Color.blue;
		buttonStyle.active.background = backgroundLightGray;
		buttonStyle.hover.textColor = Color.blue;
		buttonStyle.hover.background = backgroundWhite;
		buttonStyle.fontStyle = FontStyle.Bold;
		if(GUI.Button(b1rect, b1, buttonStyle)) {
			result(0);
		}
		buttonStyle.fontStyle = FontStyle.Normal;
		if( (b2!=null) && (b2.Length>0) && (GUI.Button(b2rect, b2, buttonStyle)) ) {
			result(1);
		}	
	}
}
