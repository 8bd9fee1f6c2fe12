using UnityEngine;

public class DebugPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
		NGUITools.SetActive(this.transform.gameObject, false);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
