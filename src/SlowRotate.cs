using UnityEngine;

/// <summary>
/// Rotates by rotateSpeed Euler degrees per second, scaled by frame time.
/// </summary>
public class SlowRotate : MonoBehaviour {
    public Vector3 rotateSpeed;
    Transform trans;

    // Use this for initialization
    void Start () {
        trans = transform;
	}
	
	// Update is called once per frame
	void Update () {
        trans.Rotate(rotateSpeed * Time.deltaTime);
	}
}
