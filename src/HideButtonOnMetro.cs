/*
 * Holds a UIGrid reference in parentGrid; Start does nothing.
 */
using UnityEngine;

public class HideButtonOnMetro : MonoBehaviour {
	public UIGrid parentGrid;

	void Start () {
	}
}
