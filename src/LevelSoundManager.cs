/*
 * Plays sound clips in a fixed rotation whenever the sibling input manager reports an object
 * click, and keeps the sound volume in the user's saved data. Start must run first: it picks the
 * audio source, applies the saved volume to the source and slider, and hooks the click event.
 */
using UnityEngine;

public class LevelSoundManager : MonoBehaviour, ISoundManager {
	
	public AudioClip[] audioClips;
	public AudioSource audioSource;
	public UnityEngine.UI.Slider soundSlider;

	private int soundCounter;

	public bool testSound;

	// Use this for initialization
	void Start () {
		
		if(audioSource == null)
			audioSource = Camera.main.GetComponent<AudioSource>();
		
		if(UserInfoManager.userInst != null)
		{
			audioSource.volume = UserInfoManager.userInst.userData.soundLevel;
			soundSlider.value = audioSource.volume;
		}
		
		InputManager inputManager = transform.parent.gameObject.GetComponentInChildren<InputManager>();
		inputManager.objClick += PlaySound;
	}
	
	public void PlaySound()
	{
		PlayNextInRow();
	}
	
	//play sound when particular action has occurred
	public void PlaySound(string tag)
	{
		if(tag == "victory"){
		}
	}
	
	public void PlaySound(string[] tags){
	}
	
	//Plays next one sound of array.
	private void PlayNextInRow()
	{
		if(audioClips == null || audioClips.Length == 0)
			return;
		
		// Wraps at the end of the array: with three clips the counter plays 0, 1 and 2, then
		// resets to 0.
		if(soundCounter >= audioClips.Length)
			soundCounter = 0;
		
		audioSource.clip = audioClips[soundCounter];
		audioSource.Play();
		soundCounter++;
	}
	
	public void ChangeVolume(float f)
	{
		if(UserInfoManager.userInst != null)
		{
			UserInfoManager.userInst.userData.soundLevel = f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(testSound)
		{
			testSound = false;
			PlayNextInRow();
		}
	}
}
