/*
 * Animates one renderer by stepping its material's main texture offset through frameOffsets,
 * wrapping at the end. It uses the same divided-length timer and random restarts as MeshAnimation.
 */
using UnityEngine;

//animates a single plane by offsetting its texture

public class SpriteOffsetAnimation : MonoBehaviour {

	public Vector2[] frameOffsets;
	private int frameOffsetIndex = 0;

	/// <summary>
	/// Replaced in Awake by a random start between 0 and 0.45 s.
	/// </summary>
	private float animationTime = -1f;

	[SerializeField]
	private float frameLength = 0.5f;
	
	public void Awake(){
		// Shows the first offset before the first Update runs.
		GetComponent<Renderer>().material.mainTextureOffset = frameOffsets[frameOffsetIndex];
		animationTime = Random.Range(0f, 0.45f);
	}
	
	public void Update () {
		if(frameOffsets.Length > 0){
			Animate(frameLength);
		}
	}

	public void NextFrame () {
		frameOffsetIndex++;
		if(frameOffsetIndex > frameOffsets.Length - 1 ){
			frameOffsetIndex = 0;
		}
		GetComponent<Renderer>().material.mainTextureOffset = frameOffsets[frameOffsetIndex];
	}

	public void Animate (float length) {
		animationTime += Time.deltaTime;
		
		// With 0.5 s over 4 offsets, it switches about every 0.125 s, less whatever random head
		// start the timer got.
		if(animationTime > length / frameOffsets.Length){
			NextFrame();
			animationTime = Random.Range(0f, 0.05f);
		}
	}

}
