/*
 * Slides the object along local y in three timed stages, each lasting segmentTime seconds: in from
 * yOffset to zero, a hold at zero, then back out to yOffset. After the last stage it asks
 * ShooterTargetManager to destroy it.
 */
using UnityEngine;

public class MoveVerticalBird : MonoBehaviour
{
	public float yOffset;

	private float direction;
	private float currentOffset;
	private float offsetAdjust;
	public float segmentTime;

	private bool firstUpdate;
	private bool retreat;
	void Start()
    {
		firstUpdate = true;
		offsetAdjust = 0;
		currentOffset = 0;
		// This keeps the division in Update valid: a zero or negative duration becomes one second.
		if(segmentTime <= 0)
        {
			segmentTime = 1f;
        }
	}

	void Update()
	{
		Vector3 newPosition = transform.localPosition;
        if (firstUpdate)
        {
			// A negative y scale gives +1 and any other scale gives -1, so flipped objects use the
			// opposite side.
			direction = transform.localScale.y < 0 ? 1 : -1;
			firstUpdate = false;
			currentOffset = yOffset;
		}

		if(!retreat)
        {
			newPosition.y = Mathf.Lerp(currentOffset * direction, 0, offsetAdjust / segmentTime);
		}
		else
        {
			newPosition.y = Mathf.Lerp(0, currentOffset * direction, offsetAdjust / segmentTime);
		}

		transform.localPosition = newPosition;
		offsetAdjust += Time.deltaTime;

		if(offsetAdjust > segmentTime)
		{
			offsetAdjust = 0;
			if(retreat)
            {
				Shooter.ShooterTargetManager.DestroyTarget(gameObject);
			}
			else if(currentOffset == yOffset)
			{
				// The next segment lerps from 0 to 0, so the object holds still.
				currentOffset = 0;
			}
			else if(currentOffset == 0)
			{
				currentOffset = yOffset;
				retreat = true;
			}
		}
	}
}
