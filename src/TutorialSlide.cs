/*
 * Cycles this object's texture through tutorialTex, one step every interval seconds, between
 * StartSlideShow and StopSlideShow.
 */
using UnityEngine;
using System.Collections;

public class TutorialSlide : MonoBehaviour {
    public Texture2D[] tutorialTex;
    public float interval;
    private int currentSlide;

	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	}

    public void StartSlideShow()
    {
        currentSlide = 0;
        // Started by name so StopSlideShow can stop it by the same name.
        StartCoroutine("SwitchSlide");
    }

    private IEnumerator SwitchSlide()
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);
            // Wraps to the first slide: with three textures, slide 2 advances to 0.
            currentSlide = (int)Mathf.Repeat(currentSlide + 1, tutorialTex.Length);
            renderer.material.mainTexture = tutorialTex[currentSlide];
        }
    }

    public void StopSlideShow()
    {
        StopCoroutine("SwitchSlide");
    }
}
