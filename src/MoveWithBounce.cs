/*
 * Moves the object's local position by a velocity each frame after an initial delay, clamping x
 * and y to a rectangle and reversing that velocity component, so it bounces inside the region
 * while z moves unbounded.
 */
using UnityEngine;

public class MoveWithBounce : MonoBehaviour
{
	public Vector3 initialDirection;
	
	public Rect validRegion;
	
	public bool EaseInOut;
	
	public float initialDelay;
	
	private float delayTimer;
	
	void Start()
	{
		delayTimer = initialDelay;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(delayTimer > 0f)
		{
			delayTimer -= Time.deltaTime;
			return;
		}
		Vector3 current = this.transform.localPosition;
		
		current += initialDirection * Time.deltaTime;
		
		
		// Example: with xMax 10, x 9.8 and velocity 5 over 0.1s gives 10.3, which is clamped to 10
		// and the velocity becomes -5.
		if(initialDirection.x != 0f)
		{
			if(current.x < validRegion.xMin)
			{
				current.x = validRegion.xMin;
				initialDirection.x *= -1f;
			}
			
			if(current.x > validRegion.xMax)
			{
				current.x = validRegion.xMax;
				initialDirection.x *= -1f;
			}
				
		}
		
		if(initialDirection.y != 0f)
		{
			if(current.y < validRegion.yMin)
			{
				current.y = validRegion.yMin;
				initialDirection.y *= -1f;
			}
			
			if(current.y > validRegion.yMax)
			{
				current.y = validRegion.yMax;
				initialDirection.y *= -1f;
			}
				
		}
		
		this.transform.localPosition = current;
	}
	
}
