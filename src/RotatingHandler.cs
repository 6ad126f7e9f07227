using UnityEngine;

public class RotatingHandler : MonoBehaviour {

	//change this value to change rotating velocity
	private static readonly float ROT_SPEED = 5.5f;
	
	//Called when the cursor/touch is over the gameobject
	void OnMouseDown () {
		if (!UIHandler.uih.mIsRotateButtonActive) {
			return;
		}
	}

	
	void OnMouseDrag () {
		if (!UIHandler.uih.mIsRotateButtonActive) {
			return;
		}
		
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Moved) {
				// Dragging any chip still attached to the block turns the whole block around world
				// axes; detached chips are ignored.
				if (this.tag == "ExternalChip" || this.tag == "InternalChip" ) {
					Vector2 touchDeltaPos = Input.GetTouch(0).deltaPosition;
					// Vertical drag tilts the block around the world X axis and horizontal drag
					// spins it around Y, inverted so the block follows the finger.
					WoodHandler.wh.mWholeBlock.transform.Rotate(touchDeltaPos.y * ROT_SPEED, -touchDeltaPos.x * ROT_SPEED, 0, Space.World);
				}
			}
		}
	}
}
