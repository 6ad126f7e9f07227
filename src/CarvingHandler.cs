/*
 * Turns each chip into a carvable piece: it registers with WoodHandler as attached at Start, and
 * while carve mode is selected a tap detaches an external chip and drags push a detached one.
 * Chips falling below y -30 are unregistered and destroyed.
 */
using UnityEngine;

public class CarvingHandler : MonoBehaviour {
	
	private float carveVelocity = 1.2f;

	// Use this for initialization
	void Start () {
		WoodHandler.wh.AddAttachedChip(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		if (this.gameObject.transform.position.y < -30) {
			WoodHandler.wh.RemoveDetachedChip(this.gameObject);
			Destroy(this.gameObject);
		}
	}


	//Called when the cursor/touch is over the gameobject
	void OnMouseDown () {
		if (!UIHandler.uih.mIsCarveButtonActive) {
			return;
		}
		
		if (this.tag == "ExternalChip") {
			DetachFromWholeBlock();
		}
	}


	void OnMouseDrag () {
		if (!UIHandler.uih.mIsCarveButtonActive) {
			return;
		}
		
		if (this.tag == "DetachedChip") {
			if (Input.touchCount > 0) {
				Touch touch = Input.GetTouch(0);
				if (touch.phase == TouchPhase.Moved) {
					Vector3 touchVector = Input.GetTouch(0).deltaPosition;
					// Screen drag maps to world x and z, so deltaPosition (10, -5) gives a
					// velocity change of (12, 2.4, -6).
					GetComponent<Rigidbody>().AddForce(touchVector.x * this.carveVelocity, carveVelocity * 2, touchVector.y * this.carveVelocity, ForceMode.VelocityChange);
				}
			}
		}
	}


	public void DetachFromWholeBlock() {
		this.GetComponent<Rigidbody>().isKinematic = false;
		this.transform.parent = null;
		this.tag = "DetachedChip";
		WoodHandler.wh.AddDetachedChip(this.gameObject);
		// Emptying the attached list here makes WoodHandler mark the project complete.
		WoodHandler.wh.RemoveAttachedChip(this.gameObject);
	}
}
