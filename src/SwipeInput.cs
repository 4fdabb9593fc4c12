/*
 * Turns the first touch into at most one swipe direction per gesture. The result is published in
 * static flags that any script can read during the frame the touch ends. Nothing is detected
 * unless swipeIsOn is set. Arrow keys can raise the same flags for testing.
 */
using UnityEngine;

public class SwipeInput : MonoBehaviour 
{
	public const float MAX_SWIPE_TIME = 0.5f; 
	public const float MIN_SWIPE_DISTANCE = 0.17f;

    public bool debugWithArrowKeys = true;

    public static bool swipedRight = false;
    public static bool swipedLeft = false;
    public static bool swipedUp = false;
    public static bool swipedDown = false;
	public static bool swipeIsOn = false;

	Vector2 startPos;
	float startTime;

	public void Update()
	{
		if(swipeIsOn == false)
		{
			// Returning before the reset leaves the flags at their last values while swiping is
			// off.
			return;
		}
		// The flags are cleared every frame, so a swipe is visible for exactly one frame.
		swipedRight = false;
		swipedLeft = false;
		swipedUp = false;
		swipedDown = false;

		if(Input.touches.Length>0)
		{
			Touch t = Input.GetTouch(0);
			if(t.phase == TouchPhase.Began)
			{
				// Both axes are divided by Screen.width, so a distance counts the same
				// horizontally and vertically. MIN_SWIPE_DISTANCE 0.17 is 17% of the width, about
				// 184 pixels on a 1080-pixel-wide screen.
				startPos = new Vector2(t.position.x/Screen.width, t.position.y/Screen.width);
				startTime = Time.time;
			}
			if(t.phase == TouchPhase.Ended)
			{
				// This return also skips the arrow-key block below for this frame.
				if(Time.time - startTime > MAX_SWIPE_TIME) // press too long
					return; 

				Vector2 endPos = new Vector2(t.position.x/Screen.width, t.position.y/Screen.width);

				Vector2 swipe = new Vector2(endPos.x - startPos.x, endPos.y - startPos.y);

				if(swipe.magnitude < MIN_SWIPE_DISTANCE) // Too short swipe
					return; 

				// The larger component decides the direction. An exact tie counts as vertical.
				if(Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y)) {
					if(swipe.x > 0) {
						swipedRight = true;
					} else {
						swipedLeft = true;
					}
				} else {	
					if(swipe.y > 0) {
						swipedUp = true;
					} else {
						swipedDown = true;
					}
				}
			}
		}

		if(debugWithArrowKeys)
		{
			// OR-ing the keys in keeps any touch swipe already detected this frame.
			swipedDown  |= Input.GetKeyDown(KeyCode.DownArrow);
			swipedUp    |= Input.GetKeyDown(KeyCode.UpArrow);
			swipedRight |= Input.GetKeyDown(KeyCode.RightArrow);
			swipedLeft  |= Input.GetKeyDown(KeyCode.LeftArrow);
		}
	}
}
