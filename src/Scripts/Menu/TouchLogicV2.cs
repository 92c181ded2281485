using UnityEngine;

/// <summary>
/// Base class for touch handling. Subclasses override the hooks, and an overriding Update must call
/// base to keep the dispatch.
/// </summary>
public class TouchLogicV2 : MonoBehaviour {

	[HideInInspector]
	public int touch2Watch = 64; //Eliminate odd starting errors, initialize to weirdo number
	/// <summary>
	/// Static, so all instances share it. It holds the fingerId of the touch last processed.
	/// </summary>
	public static int currTouch = 0; //keep track of current touch, easier to reference internally

	//Update function to  call functions
	public virtual void Update () {

		//no touches all together, skip everything else
		if (Input.touches.Length <= 0) { 
			OnNoTouches();
		} else {
			
			//travel through all available touches
			foreach (Touch touch in Input.touches) {
				currTouch = touch.fingerId; //set currTouch

				//no touchWatch found yet, check if say the OBJECT has a guiTexture attached AND touch is on the guiTexture
				if (guiTexture != null && guiTexture.HitTest(touch.position)) {
					
					//if in a new touch, watch it for updates until ended
					if(touch.phase == TouchPhase.Began) {
						this.OnTouchBegan();
						touch2Watch = currTouch;
					}
					
					//what to do when ended
					if(touch.phase == TouchPhase.Ended) {
						this.OnTouchEnded();
					}
					
					//what to do when moved
					if(touch.phase == TouchPhase.Moved) {
						this.OnTouchMoved();
					}
					
					//what to do while stationary
					if(touch.phase == TouchPhase.Stationary) {
						this.OnTouchStayed();
					}
				}

				//touch anywhere else doesn't matter, USEFUL FOR MOVING A CAMERA AROUND!
				switch(touch.phase) {
				// Runs for every touch. A touch on this guiTexture gets both its hit hook above
				// and the matching Anywhere hook. Canceled touches call neither.
				case TouchPhase.Began:
					this.OnTouchBeganAnywhere();
					break;
				case TouchPhase.Ended:
					this.OnTouchEndedAnywhere();
					break;
				case TouchPhase.Moved:
					this.OnTouchMovedAnywhere();
					break;
				case TouchPhase.Stationary:
					this.OnTouchStayedAnywhere();
					break;
				}
			}
		}
	}
	
	//the following functions are dummies that can be overwritten by inheritance
	public virtual void OnNoTouches() {}
	/// <summary>
	/// The only hook with a default action; the rest do nothing unless overridden.
	/// </summary>
	public virtual void OnTouchBegan() {
		print(name + " is not using OnTouchBegan");
	}
	public virtual void OnTouchEnded() {}
	public virtual void OnTouchMoved() {}
	public virtual void OnTouchStayed() {}
	public virtual void OnTouchBeganAnywhere() {}
	public virtual void OnTouchEndedAnywhere() {}
	public virtual void OnTouchMovedAnywhere() {}
	public virtual void OnTouchStayedAnywhere() {}
}
