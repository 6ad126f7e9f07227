using UnityEngine;

public class MainController : MonoBehaviour
{
	
	float length;
	bool isSwiping;
	Vector3 final;
	Vector3 startpos;
	Vector3 endpos;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.touchCount == 0) {
			return;
		}
		
		Touch touch;
		Vector2 touchpos;
		
		touch = Input.GetTouch (0);
		touchpos = touch.position;
		// A new touch clears the last result and takes its start position, so the length of a
		// swipe stays shown until the next touch begins.
		if (touch.phase == TouchPhase.Began) {
			final = Vector3.zero;
			length = 0;
			isSwiping = false;
			startpos = new Vector3 (touchpos.x, 0.0f, touchpos.y);
		}
		if (Input.touchCount > 0) {
			if (touch.phase == TouchPhase.Moved) {
				isSwiping = true;
			}		
		}
		if (Input.touchCount > 0) {
			if (touch.phase == TouchPhase.Canceled) {
				isSwiping = false;
			}		
		}
		if (Input.touchCount > 0) {
			if (touch.phase == TouchPhase.Stationary) {
				isSwiping = false;
			}	
		}
		// A touch counts as a swipe only if it was still moving when it ended.
		if (Input.touchCount > 0) {
			if (touch.phase == TouchPhase.Ended) {
				if (isSwiping) {
					touchpos = Input.GetTouch (0).position;
					endpos = new Vector3 (touchpos.x, 0.0f, touchpos.y);
					final = endpos - startpos;
					length = final.magnitude;		
				}
			}
		}
		
	}
	
	void OnGUI ()
	{
		// On-screen debug readout of the last swipe length.
		GUI.Box (new Rect (50, 300, 500, 30), "length: " + length);
	}
	
		
}
