/*
 * Component storing a text label and an integer index, without behavior.
 */
using UnityEngine;

public class PBAttribute : MonoBehaviour {
    public string label;
	public int index;
}
