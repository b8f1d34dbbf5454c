/*
 * Captures the screen into a texture and shows it on a quad through a material, with readySS
 * signalling when the capture is done. A capture starts from MakeScreenshot or from setting
 * takeShot, which Update consumes.
 */
using UnityEngine;
using System.Collections;

public class ScreenShot : MonoBehaviour {

	public Texture2D screnshotTexture;
	public  Material screenShotMat;
	public GameObject screensshotQuad;
	public RenderTexture rt;

	public byte[] ssBytes;
	public bool takeShot;
	public bool readySS;

	public static ScreenShot SS;

	public Camera SSCam;

	void Start(){
		SS = this;

	}

	public void MakeScreenshot(){

		readySS = false;
		StartCoroutine(Take());
	}

	public IEnumerator Take(){

		// Waits until rendering for the frame is done before reading pixels.
		yield return new WaitForEndOfFrame();


		float prevSize = Camera.main.orthographicSize;

		Camera.main.orthographicSize = 5;
		Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		screenShot.name = "SC texture"; 
		screenShot.ReadPixels(new Rect(0, 0, Screen.width,Screen.height), 0, 0); 
		screenShot.Apply();
		Camera.main.orthographicSize = prevSize;

		yield return new WaitForEndOfFrame();

		// The previous capture is destroyed before it is replaced, so only one texture is kept.
		if (screnshotTexture != null)
			Destroy(screnshotTexture);
		screnshotTexture = screenShot;
		screenShotMat.mainTexture = screnshotTexture;
		float aspRat = (float)Screen.width / Screen.height;
		// The height stays 400 and the width follows the aspect ratio, so 1920x1080 gives about
		// 711 by 400.
		screensshotQuad.transform.localScale = new Vector3(400f * aspRat, 400f, 1f);

		readySS  =true;
	}

	public void SaveSSToFB(){
		WWWForm screenshot = new WWWForm();
		screenshot.AddBinaryData("image", ssBytes, "InteractiveConsole.png");

	}

	void Update(){
		if(takeShot){
			takeShot = false;
			MakeScreenshot();
		}
	}

	void LateUpdate(){
	}
}
