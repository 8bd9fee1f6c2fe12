/*
 * Moves the object's local position by a constant x/y velocity each frame and, once it leaves the
 * rectangle, snaps it to the opposite edge, dropping the overshoot: with xMin 0 and xMax 10, x
 * 10.3 becomes 0.
 */
using UnityEngine;

public class MoveWithWrap : MonoBehaviour
{
	public Vector2 velocity;
	
	public Rect validRegion;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 current = this.transform.localPosition + new Vector3(velocity.x, velocity.y,0f) * Time.deltaTime;
		
		if(current.x < validRegion.xMin)
		{
			current.x = validRegion.xMax;
		}
		
		if(current.x > validRegion.xMax)
		{
			current.x = validRegion.xMin;
		}
		
		if(current.y < validRegion.yMin)
		{
			current.y = validRegion.yMax;
		}
		
		if(current.y > validRegion.yMax)
		{
			current.y = validRegion.yMin;
		}
		
		this.transform.localPosition = current;
	}
}
