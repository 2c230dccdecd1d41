using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays named frame ranges of a sprite sheet on the animator's material, a frame at a time, by
/// moving the texture offset along the sheet.
/// </summary>
public class SpriteManager : MonoBehaviour {
	public GameObject animator;
	public float frameTime = 0.1f;

	Dictionary<string, int[]> animations = new Dictionary<string, int[]>();
	int totalFrames;
	int[] playing;
	bool loop;
	int frame;
	float timer;

	public void addAnimation(string name, int firstFrame, int frameCount) {
		animations[name] = new int[] { firstFrame, frameCount };
		totalFrames = Mathf.Max(totalFrames, firstFrame + frameCount);
	}

	public void playAnimation(string name, bool loop) {
		playing = animations[name];
		this.loop = loop;
		frame = 0;
		timer = 0f;
	}

	void Update() {
		if (playing == null || animator == null)
			return;
		timer += Time.deltaTime;
		if (timer < frameTime)
			return;
		timer -= frameTime;
		if (frame + 1 < playing[1])
			frame++;
		else if (loop)
			frame = 0;
		animator.renderer.material.mainTextureOffset = new Vector2((float)(playing[0] + frame) / totalFrames, 0f);
	}
}
