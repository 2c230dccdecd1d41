/*
 * Plays the instruction sequence: three voice clips in turn, each with a looping slide show on the
 * shared InstructionSlide, then loads the tutorial scene in PLUS mode. Pressing Space jumps to the
 * same scene at any point.
 */
using UnityEngine;

using System.Collections;

public class InstructionController : MonoBehaviour {
	
	public InstructionSlide slide;
	public AudioClip vo1;
	public AudioClip vo2;
	public AudioClip vo3;
	public AudioClip vo4;
	public Texture2D[] tex1;
	public Texture2D[] tex2;
	public Texture2D[] tex3;
	public Texture2D[] tex4;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(Play());
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Space)) {
			TutorialController.tutorialType = TutorialController.TutorialType.PLUS;
			Application.LoadLevel("tutorial");
		}
	}
	
	IEnumerator Play() {
		audio.clip = vo2;
		audio.Play();
		
		slide.renderer.enabled = true;
		slide.instTex = tex1;
		slide.isLoop = true;
		slide.interval = 0.6f;
		slide.StartSlideShow();
		
		yield return new WaitForSeconds(3.5f);
		// StartSlideShow starts another coroutine without stopping the running one, so each change
		// of slides stops the old show first.
		slide.StopSlideShow();
		slide.instTex = tex2;
		slide.isLoop = true;
		slide.interval = 0.8f;
		slide.StartSlideShow();		
		// The clip started at the beginning is still playing, so tex1 covers its first 3.5 seconds
		// and tex2 covers the rest.
		while (audio.isPlaying) {
			yield return null;	
		}
		
		yield return new WaitForSeconds(1f);
		slide.StopSlideShow();
		
		audio.clip = vo3;
		audio.Play();
		slide.instTex = tex3;
		slide.isLoop = true;
		slide.interval = 1.8f;
		slide.StartSlideShow();		
		while (audio.isPlaying) {
			yield return null;	
		}
		
		yield return new WaitForSeconds(0.5f);
		slide.StopSlideShow();
		
		audio.clip = vo4;
		audio.Play();
		slide.instTex = tex4;
		slide.isLoop = true;
		slide.interval = 0.6f;
		slide.StartSlideShow();		
		while (audio.isPlaying) {
			yield return null;	
		}
		TutorialController.tutorialType = TutorialController.TutorialType.PLUS;
		Application.LoadLevel("tutorial");
	}
}
