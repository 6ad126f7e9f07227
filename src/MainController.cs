using UnityEngine;

public class MainController : MonoBehaviour
{
	
	float length;
	bool SW;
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
		// The results are reset every frame, so length is non-zero only on the frame the touch
		// ends.
		final = Vector3.zero;
		length = 0;
		SW = false;
		
		if (Input.touchCount == 0) {
			return;
		}
		
		Touch touch;
		Vector2 touchpos;
		
		touch = Input.GetTouch (0);
		touchpos = touch.position;
		// Start is overwritten every frame with the current touch position, so at Ended final is
		// measured from that same frame's position and is usually zero.
		startpos = new Vector3 (touchpos.x, 0.0f, touchpos.y);
		if (Input.touchCount > 0) {
			Touch fTouch = Input.GetTouch (0);
			if (fTouch.phase == TouchPhase.Moved) {
				SW = true;
			}		
		}
		if (Input.touchCount > 0) {
			Touch fTouch = Input.GetTouch (0);
			if (fTouch.phase == TouchPhase.Canceled) {
				SW = false;
			}		
		}
		if (Input.touchCount > 0) {
			Touch fTouch = Input.GetTouch (0);
			if (fTouch.phase == TouchPhase.Stationary) {
				SW = false;
			}	
		}
		// Only a touch marked as moving in the same frame counts as a swipe, because SW is also
		// cleared each frame.
		if (Input.touchCount > 0) {
			Touch fTouch = Input.GetTouch (0);
			if (fTouch.phase == TouchPhase.Ended) {
				if (SW) {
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
