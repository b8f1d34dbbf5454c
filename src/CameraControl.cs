/*
 * Moves and zooms an orthographic camera from mouse and touch input. Start sets Camera.main, not
 * cam, to size 3 on wide screens. Initialize stores pan limits around the camera's current
 * position. Each frame, Update pans when the mouse is within 10 pixels of a screen edge, drags
 * with one touch and pinch-zooms with two. The buttons and the pinch keep the orthographic size
 * between 2 and 8.
 */
using UnityEngine;
using System.Collections;

public class CameraControl : MonoBehaviour, ICameraController
{
    public Camera cam;
    public Vector2 previousPos;
    public float leftMargin;
    public float rightMargin;
    public float topMargin;
    public float bottomMargin;
    public bool zooming;

    public float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.

    void Start()
    {
        // The cast avoids integer division; for example, 1920x1080 gives about 1.78, which is
        // above 1.33, so the size becomes 3.
        float screenRatio = (float)Screen.width/Screen.height;

        if (screenRatio > 1.33f)
        {
            Camera.main.orthographicSize = 3;
        }
    }

    public void Initialize(int xSize, int ySize)
    {
        // Each limit lies size/1.5 units from the current position; for example, xSize 12 with the
        // camera at x 0 gives left -8 and right 8. Until this runs, all limits are 0.
        topMargin = cam.transform.position.y + ySize/1.5f;
        bottomMargin = cam.transform.position.y - ySize/1.5f;
        leftMargin = cam.transform.position.x - xSize/1.5f;
        rightMargin = cam.transform.position.x + xSize/1.5f;
    }

    public void DefineMargins()
    {

    }

    public void IncreaseImage()
    {
        float newZoom = cam.orthographicSize;
        newZoom = newZoom + 0.3f;

        // The upper bound of 8 matches the one used by the pinch zoom.
        if (newZoom > 8)
        {
            newZoom = 8;
        }
        cam.orthographicSize = newZoom;
    }

    public void DecreaseImage()
    {
        float newZoom = cam.orthographicSize;
        newZoom = newZoom - 0.3f;

        if (newZoom < 2.0f)
        {
            newZoom = 2.0f;
        }
        cam.orthographicSize = newZoom;
    }

    /// <summary>
    /// Shifts the camera along z by change at once and keeps zooming true for one second; it only
    /// runs when started with StartCoroutine.
    /// </summary>
    public IEnumerator ChangeZoom(int change)
    {
        zooming = true;
        cam.transform.position += new Vector3(0,0,change);
        yield return new WaitForSeconds(1);
        zooming = false;
    }


    void Update()
    {
        if(Input.mousePosition.x > Screen.width-10)
        {
            // Each edge pans at 5 units per second, and only while the camera is inside that
            // margin, so it can pass a margin by up to one frame's step.
            if(cam.transform.position.x < rightMargin)
            {
                cam.transform.Translate(Vector3.right * 5 * Time.deltaTime);    
            }
        }

        if(Input.mousePosition.x < 10)
        {
            if(cam.transform.position.x > leftMargin)
            {
                cam.transform.Translate(Vector3.right * -5 * Time.deltaTime);
            }
        }


        if(Input.mousePosition.y > Screen.height-10)
        {
            if(cam.transform.position.y < topMargin)
            {
                cam.transform.Translate(Vector3.up * 5 * Time.deltaTime);
            }
        }

        if(Input.mousePosition.y < 10)
        {
            if(cam.transform.position.y > bottomMargin)
            {
                cam.transform.Translate(Vector3.up * -5 * Time.deltaTime);
            }
        }

        if (Input.touchCount == 1)
        {
            for(int i=0; i<Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Moved) 
                {
                    if (Input.GetTouch(i).deltaPosition.sqrMagnitude > 1)
                    {
                        // Only the drag direction is used, so the camera moves 1 unit per second
                        // opposite the finger whatever the finger's speed. Moves whose squared
                        // delta is 1 or less are ignored.
                        cam.transform.Translate(Input.GetTouch(i).deltaPosition.normalized * Time.deltaTime * -1);
                    }
                }
            }
        }


        if (Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
            
            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
            
            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
            
            float zoom = cam.orthographicSize + deltaMagnitudeDiff * orthoZoomSpeed;
            
            // Clamp it so that it stays between wanted range.
            if(zoom<2)
            {
                zoom=2;
            }

            if (zoom>8)
            {
                zoom=8;
            }
            cam.orthographicSize = zoom;
            
            // Make sure the orthographic size never drops below zero.
            cam.orthographicSize = Mathf.Max(cam.orthographicSize, 0.1f);
        }
    }
}
