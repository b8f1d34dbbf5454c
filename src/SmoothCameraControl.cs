/*
 * Pans and zooms an orthographic camera from mouse or touch input. Update turns input into a
 * target position (targetPos) and a target orthographic size (targetScale); SmoothScaling and
 * SmoothOperations then ease the camera toward them each frame, and PreventFlyingAway pulls the
 * target back to the origin when the camera strays. Start loads the saved size and enables touch
 * only. Pinch zoom saves its result when a finger lifts. IncreaseImage and DecreaseImage set the
 * size at once in steps of 0.3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//Camera must be placed along the Z axe
//Scale wanted is defined as targetScale
public class SmoothCameraControl : MonoBehaviour, ICameraController {

	public Camera cam;
	/// <summary>
	/// Only x and y are used, because each move keeps the camera's own z.
	/// </summary>
	public Vector3 targetPos = Vector3.back * -10f;
	public Vector2 previousPos;

	public float targetScale = 5f;
	/// <summary>
	/// Fraction of the size gap closed per frame. With damping 0.01, a target of 5 and a current
	/// size of 3, the size grows by 0.02 per frame, and the easing stops once the gap is 1 or less.
	/// </summary>
	public float scrollDunping = 0.01f;

	public float leftMargin;
	public float rightMargin;
	public float topMargin;
	public float bottomMargin;
	public bool zooming;

	public bool touchControl;
	public bool mouseControl;
	Vector3 firstPos;
	public bool drag;
	public Vector2 scroll;

	public float minScroll;
	public float maxScroll;
	public float scrollSpeed;

	public float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.

	void Start()
	{
		// Uses 3 when no size has been saved yet.
		targetScale = PlayerPrefs.GetFloat ("CamScale", 3);
		cam.orthographicSize = targetScale;
		mouseControl = false;
		touchControl = true;
	}

	public void Initialize(int xSize, int ySize)
	{
		// Bounds lie at the camera's current position ± size / 1.5. For example, an xSize of 9
		// gives ±6 horizontally.
		topMargin = cam.transform.position.y + ySize / 1.5f;
		bottomMargin = cam.transform.position.y - ySize / 1.5f;
		leftMargin = cam.transform.position.x -xSize / 1.5f;                      // The leftmost x value the player is able to move the camera over.
		rightMargin = cam.transform.position.x + xSize / 1.5f;
	}

	public void DefineMargins()
	{

	}


	public void IncreaseImage()
	{
		float curScale = cam.orthographicSize;
		// A larger orthographic size shows more of the world. Setting targetScale too stops
		// SmoothScaling from pulling the size back.
		curScale += 0.3f;
		if (curScale > 8f) 
		{
			curScale = 8f;
		}
		cam.orthographicSize = curScale;
		targetScale = curScale;
	}

	public void DecreaseImage()
	{
		float curScale = cam.orthographicSize;
		curScale -= 0.3f;
		if (curScale < 2f) 
		{
			curScale = 2f;
		}
		cam.orthographicSize = curScale;
		targetScale = curScale;
	}

	public IEnumerator ChangeZoom(int change)
	{
		zooming = true;
		// Shifts the camera along z and raises the zooming flag for one second.
		cam.transform.position += new Vector3 (0f,0f, change);
		yield return new WaitForSeconds (1f);
		zooming = false;
	}

	void FollowPoint()
	{
		Vector3 targetPos = cam.ScreenToWorldPoint (Input.mousePosition);
		targetPos.z = cam.transform.position.z;
		// Closes 0.4 × fixedDeltaTime of the gap toward the cursor's world point each call.
		Vector3 smoothPos = Vector3.Lerp (cam.transform.position, targetPos, 0.4f * Time.fixedDeltaTime);
		smoothPos.z = targetPos.z;
		cam.transform.position = smoothPos;


	}

	void MoveAtDistance(Vector3 _distance)
	{
		// Subtracts the pointer's movement so the content follows the finger or cursor while the
		// camera moves the other way.
		targetPos -= (_distance);
	}

	void SmoothOperations()
	{
		// Panning is eased only while dragging, so on release the camera stops where it is, even
		// if targetPos is still ahead.
		if (drag) 
		{
			// Closes 40% of the remaining gap each frame.
			Vector3 smoothPos = Vector3.Lerp (cam.transform.position, targetPos, 0.4f);
			smoothPos.z = cam.transform.position.z;
			cam.transform.position = smoothPos;

		}
	}

	void SmoothScaling()
	{
		float deltaScale = targetScale-cam.orthographicSize;
		deltaScale *= scrollDunping;
		if (Mathf.Abs (deltaScale) > 0.01f) 
		{
			cam.orthographicSize += deltaScale;
		}
	}

	private void PreventFlyingAway()
	{
		// Measures the camera's x/y distance from the origin. For example, at (15, 15) that
		// distance is about 21.2, so the target resets to the origin.
		if (Vector3.Distance (cam.transform.position, Vector3.forward * cam.transform.position.z) > 20f) 
		{
			targetPos = Vector3.back * cam.transform.position.z;
		}
	}

	void Update()
	{
		if(mouseControl)
		{
			if (Input.GetMouseButtonDown (0)) {
				firstPos = cam.ScreenToWorldPoint(Input.mousePosition);
				firstPos.z = cam.transform.position.z;

			}
			if (Input.GetMouseButton (0)) 
			{

				// A press becomes a drag only after the cursor moves more than 1.5 world units.
				// Small clicks never pan the camera.
				if (Vector3.Distance (firstPos, cam.ScreenToWorldPoint(Input.mousePosition)) > 1.5f && !drag) 
				{
					drag = true;
					firstPos = cam.ScreenToWorldPoint(Input.mousePosition);
					firstPos.z = cam.transform.position.z;

				}
				if (drag) 
				{
					Vector3 nextPos = cam.ScreenToWorldPoint(Input.mousePosition);
					nextPos.z = cam.transform.position.z;
					Vector3 distance = (nextPos - firstPos);
					MoveAtDistance(distance);
					// The anchor moves to the current point, so each frame adds only that frame's
					// movement.
					firstPos = cam.ScreenToWorldPoint(Input.mousePosition);
					firstPos.z = cam.transform.position.z;
				}

			}

			if (Input.GetMouseButtonUp (0)) 
			{
				drag = false;
			}

			scroll = Input.mouseScrollDelta;
			// A step is taken only if a full step fits inside the range. With min 2, max 8 and
			// speed 1, a target of 6.5 goes to 7.5 and then stays there.
			if (Input.mouseScrollDelta.y > 0.1f && targetScale < maxScroll-scrollSpeed) 
			{
				targetScale += scrollSpeed;
			}
			if (Input.mouseScrollDelta.y < -0.1f && targetScale > minScroll +scrollSpeed) 
			{
				targetScale -= scrollSpeed;
			}
		}

		if (touchControl) {
			if (Input.touchCount == 1) {
				for (int i = 0 ; i < Input.touchCount; i++) 
				{
					Vector3 checkPos = cam.ScreenToWorldPoint (new Vector3(Input.GetTouch (i).position.x, Input.GetTouch (i).position.y, 0));
					checkPos.z = cam.transform.position.z;
					if (Input.GetTouch (i).phase == TouchPhase.Began) {
						firstPos = cam.ScreenToWorldPoint (new Vector3 (Input.GetTouch (i).position.x, Input.GetTouch (i).position.y, 0));
						firstPos.z = cam.transform.position.z;
					}
					if (Input.GetTouch (i).phase == TouchPhase.Moved
					    && Vector3.SqrMagnitude (checkPos - firstPos) > 0.02) {

						if (!drag) {
							drag = true;
							firstPos = cam.ScreenToWorldPoint (new Vector3 (Input.GetTouch (i).position.x, Input.GetTouch (i).position.y, 0));
							firstPos.z = cam.transform.position.z;

						}
						if (drag) {
							Vector3 moveDist = (checkPos - firstPos);
							MoveAtDistance (moveDist);
							firstPos = cam.ScreenToWorldPoint (new Vector3 (Input.GetTouch (i).position.x, Input.GetTouch (i).position.y, 0));
							firstPos.z = cam.transform.position.z;
						}
					}
					if (Input.GetTouch (i).phase == TouchPhase.Ended) {
						drag = false;
					}
				}

			}

			// Two fingers zoom but never pan, so the drag state from one-finger input is left as
			// it is.
			if (Input.touchCount == 2) {

				// Store both touches.
				Touch touchZero = Input.GetTouch (0);
				Touch touchOne = Input.GetTouch (1);

				// Find the position in the previous frame of each touch.
				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
				Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

				// Find the magnitude of the vector (the distance) between the touches in each frame.
				float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
				float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

				// Find the difference in the distances between each frame.
				float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

				// ... change the orthographic size based on the change in distance between the touches.
				float zoomScale = cam.orthographicSize + deltaMagnitudeDiff * orthoZoomSpeed;
				if (zoomScale < minScroll) 
				{
					zoomScale = minScroll;
				}
				if (zoomScale > maxScroll) 
				{
					zoomScale = maxScroll;
				}

				// Make sure the orthographic size never drops below zero.
				targetScale = Mathf.Max(zoomScale, 0.015f);
				// The size is saved only when either finger lifts, so it is not written to
				// PlayerPrefs on every frame.
				if (touchZero.phase == TouchPhase.Ended || touchOne.phase == TouchPhase.Ended) 
				{
					PlayerPrefs.SetFloat ("CamScale", targetScale);
				}
			}
		}


		// Easing runs every frame, whether or not input was read.
		SmoothScaling();
		SmoothOperations();
		PreventFlyingAway();

	}

}
