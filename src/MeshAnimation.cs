/*
 * Flip-book animation over the object's children, skipping any child named "shadow". Each time the
 * timer passes frameLength divided by the child count, it hides the current child and shows the
 * next. The timer starts at a random 0 to 0.45 s, and after each switch it restarts at 0 to 0.05
 * s, so copies drift apart.
 */
using UnityEngine;
using System.Collections.Generic;

//animates a group of planes

public class MeshAnimation : MonoBehaviour {

	private int currentFrame = 0;
	private float animationTime = 0f;
	[SerializeField]
	private float frameLength = 0.5f;

	/// <summary>
	/// Frames in child order; replaced in Awake.
	/// </summary>
	private List<Transform> children = new List<Transform>();

	private void Awake(){
		children = new List<Transform>();
		Transform myTransform = transform;
		for(int i=0;i<myTransform.childCount;i++){
			if(myTransform.GetChild(i).name != "shadow"){ // ignores shadow's gameobject if it has one.
				children.Add(myTransform.GetChild(i));
			}
		}

		animationTime = Random.Range(0f, 0.45f);
	}

	public void Update () {
		if(children.IsFilled())Animate(frameLength);
	}

	public void UpdateFrame () {
		// Only the current child is hidden here, so any other child left active stays visible.
		children[currentFrame].gameObject.SetActive(false);
		currentFrame++;
		if(currentFrame > children.Count - 1 ){
			currentFrame = 0;
		}
		children[currentFrame].gameObject.SetActive(true);
	}

	public void Animate (float length) {
		animationTime += Time.deltaTime;
		
		// With frameLength 0.5 and 4 children, a switch happens after 0.125 s. A random restart
		// value shortens the next wait by up to 0.05 s.
		if(animationTime > length / children.Count){
			UpdateFrame();
			animationTime = Random.Range(0f, 0.05f);
		}
	}
}
