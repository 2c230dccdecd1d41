/*
 * Cycles the instTex textures onto this object's material at a fixed interval, either looping
 * forever or stopping at the last texture.
 */
using UnityEngine;
using System.Collections;

public class InstructionSlide : MonoBehaviour {
	
	public Texture2D[] instTex;
	public float interval;
	public bool isLoop;
	
	private int currentSlide;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void StartSlideShow() {
		currentSlide = 0;
		// Started by name because StopCoroutine(string) only stops coroutines started by name.
		StartCoroutine("SwitchSlide");
	}
	
	IEnumerator SwitchSlide() {
		
		if (isLoop) {
            while (true) {
                yield return new WaitForSeconds(interval);
                // Mathf.Repeat wraps the index: with three textures, 2 + 1 becomes 0. The first
                // swap comes one interval after the start and shows index 1.
                currentSlide = (int)Mathf.Repeat(currentSlide + 1, instTex.Length);
                renderer.material.mainTexture = instTex[currentSlide];
            }
		} else {
	        while (currentSlide < instTex.Length - 1)
	        {
	            yield return new WaitForSeconds(interval);
	            currentSlide++;
	            renderer.material.mainTexture = instTex[currentSlide];
	        }
		}

        
	}
	
	public void StopSlideShow() {
		StopCoroutine("SwitchSlide");	
	}
}
