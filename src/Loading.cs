/*
 * Loads scene Agent.scene_id asynchronously while a slider counts from 1 to 100 percent, one step
 * per frame.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {
	
	public Transform slider;
	
	// Use this for initialization
	void Start () {
		LoadGame();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void LoadGame(){
		StartCoroutine(StartLoading(Agent.scene_id));
	}
	
	IEnumerator StartLoading(int scene){
		int displayProgress = 0; 
		int toProgress = 0; 
		AsyncOperation op = Application.LoadLevelAsync(scene);
		// Holds scene activation so the switch waits for the bar to finish.
		op.allowSceneActivation = false;
		toProgress = 100;
		// The bar is driven by frame count, not op.progress, so it takes at least 100 frames.
		while(displayProgress<toProgress){
			displayProgress++;
			SetLoadingPercentage(displayProgress);
			yield return new WaitForEndOfFrame();
		}
		// Releases activation; the scene switches once loading completes.
		op.allowSceneActivation = true;
	}
	
	void SetLoadingPercentage(int progress){
		slider.GetComponent<UISlider>().value = progress/100.0f;
	}
	
}
