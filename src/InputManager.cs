/*
 * Tracks mouse button 0 as a latched tap. A per-button coroutine, started on the single
 * InputManager, checks the button at the end of each frame. A press counts only after the button
 * has been released, and it stays reported for half a second unless ClearMouseDown consumes it.
 * While a GUI control, an alert dialog or GameCenterButton hover is active, taps are ignored, and
 * a press held through that time must be released first.
 */
using UnityEngine;
using System.Collections;
 
public class InputManager : MonoBehaviour {
    
    private const float ReleaseDelay = 0.5f;
    private const int ActiveButtonCount = 1;

    /// <summary>
    /// Debounced state for one button; the constructor needs InputManager.instance to be set
    /// already.
    /// </summary>
    public class input
    {
        float timeToRelease;
        bool didRelease;

        public input(int id) {
            buttonID = id;
            instance.StartCoroutine(update());
            tapped = false;
            didRelease = true;
        }

        public void clearTapped() {
            tapped = false;
            timeToRelease = 0;
        }

        public bool justTapped { get; private set; }
        public bool tapped { get; private set; }
        public Vector2 tapPosition { get; private set; }
        public int buttonID { get; private set; }

        IEnumerator update() {
            while(buttonID != -1) {

                justTapped = false;
                // When blocked, clearing didRelease forces a release before the next tap can
                // register.
                if (UnityEngine.GUIUtility.hotControl == 0 && !GUIAlertDialog.showingAlert && !GameCenterButton.isHovering) {
                    if (tapped) {
                        timeToRelease -= Time.deltaTime;
                        if (timeToRelease <= 0) {
                            tapped = false;
                        }
                    }

                    // A new tap needs no active tap plus a release since the last one, so holding
                    // the button gives one tap.
                    if (!tapped && didRelease && Input.GetMouseButton(buttonID)) {
                        justTapped = tapped = true;
                        tapPosition = Input.mousePosition;
                        timeToRelease = ReleaseDelay;
                        didRelease = false;
                    } 

                    if (!didRelease && !Input.GetMouseButton(buttonID)) {
                        didRelease = true;
                    }
                }
                else {
                    tapped = false;
                    didRelease = false;
                }
                // justTapped is set at one frame end and cleared at the next pass, so it reads
                // true for one frame.
                yield return new WaitForEndOfFrame();
            }
        }
    }
 

    /// <summary>
    /// Only index 0 exists, so other button ids return false or Vector2.zero.
    /// </summary>
    private  static input[] inputs = new input[ActiveButtonCount];

    public static bool GetMouseButtonDown (int buttonID) {
        if (buttonID < ActiveButtonCount)
            return inputs[buttonID].tapped;
        return false;
    }

    public static Vector2 GetTapPosition (int buttonID) {
        if (buttonID<ActiveButtonCount && inputs[buttonID].tapped) {
            return inputs[buttonID].tapPosition;
        }
        return Vector2.zero;
    }

    public static bool GetMouseButtonJustTapped (int buttonID) {
        if (buttonID<ActiveButtonCount) 
            return inputs[buttonID].justTapped;
        return false;
    }

    /// <summary>
    /// Consumes a tap so it is not seen again during the 0.5-second window.
    /// </summary>
    public static void ClearMouseDown (int buttonID) {
        if (buttonID<ActiveButtonCount)
            inputs[buttonID].clearTapped();
    }
 
    private  static GameObject myGameObject;

	
	
    public static void CreateInputManager(GameObject attachedObject = null) {
        if (attachedObject == null)
            attachedObject = new GameObject("_InputManager");
        myGameObject = attachedObject;
        myGameObject.AddComponent<InputManager>();
    }

    void Awake() {
        // A duplicate destroys the whole GameObject it sits on, including one passed to
        // CreateInputManager.
        if ( instance != this && instance != null) {
            Debug.Log("InputManager already exists!");
            Destroy(gameObject);
            return;
        }
        if (myGameObject == null) {
            myGameObject = gameObject;
            gameObject.name = "_InputManager";	
        }
        // Set before the inputs are built, because each input's constructor starts its coroutine
        // on instance.
        instance = this;

        for (int i = 0; i < ActiveButtonCount; i++) {
            inputs[i] = new input(i);
        }

    }


    void Start() {
    }
    void Update() {
    }


    public static InputManager instance {get; private set;}		
}
