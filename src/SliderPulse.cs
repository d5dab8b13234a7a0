/*
 * When its UISlider is not full, waits a random delay and then pulses the slider's foreground
 * between grey and white every frame. After each peak the darkest point is raised, and once the
 * pulsing ends the component disables itself.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UISlider))]
public class SliderPulse : MonoBehaviour {
	
	private UISlider _thisSlider;
	
	private Color currentColor = Color.white;
	
	private float pulseDelta = 0.015f;
	private bool isColorRising;
	private float minColor = 0.6f;
	
	void Start(){
		_thisSlider = this.GetComponent<UISlider>();
		currentColor = Color.white;
		_thisSlider.foregroundWidget.color = currentColor;
		isColorRising = false;
		minColor = 0.6f;
		if (_thisSlider.value < 1f){
			StartCoroutine(StartPulsing());
		}
	}
	
	public IEnumerator StartPulsing(){
		// A random start of 0 to 12 seconds puts sliders that start together out of step.
		yield return new WaitForSeconds(Random.Range(0f,12f));
		while (minColor <= 1f){
			currentColor = _thisSlider.foregroundWidget.color;
			if (isColorRising){
				// All three channels are built from red, so the color always stays a grey.
				currentColor = new Color(currentColor.r + pulseDelta,currentColor.r + pulseDelta ,currentColor.r + pulseDelta ,1f);
				if (currentColor.r > 1f){
					isColorRising = false;
					// Each peak lifts the floor by 0.1. Starting from 0.6, it reaches about 1.1
					// after five peaks, and that ends the while loop.
					minColor += 0.1f;
				}
			} else {
				currentColor = new Color(currentColor.r - pulseDelta,currentColor.r - pulseDelta ,currentColor.r - pulseDelta ,1f);
				if (currentColor.r < minColor){
					isColorRising = true;
				}
			}
			_thisSlider.foregroundWidget.color= currentColor;
			yield return null;
		}
		this.enabled = false;
	}
}
