/*
 * Tints a set of sprites and the camera background from one light level, hSliderValue, which the
 * on-screen slider moves between 0 and 1. Each Update raises the slider to a power chosen from the
 * sprite's depth, so sprites at different z darken at different rates, and sets the camera grey
 * from a steep curve of the same value. LightStateChange moves the slider outside that range, and
 * LerpLightState then eases it toward the requested state each frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class GameLightScript : MonoBehaviour {
	public float hSliderValue = 0.5f;

	public float powerCoef = 10;

	public float minCameraColor;
	public float maxCameraColor;
	
	public GameObject[] lightChangeObjects;
	public float[] maxTintValue;
	public float[] maxStateChangeValue;
	public float[] minStateChangeValue;
	public float minFunctionValue;
	public float maxFunctionValue;
	private Color[] currColor;
	private Color currCamColor;
	
	tk2dSprite[] lightChangeSprites;

	Dictionary<GameObject, float> zOrder;
	List<KeyValuePair<GameObject, float>> zOrderList;
	
	bool testDecrease;
	bool testIncrease;

	bool isStateChanging;

	LightStateEnum currLightStateAction;
	float toLightState;

	public LightStateEnum currLightState {
		get;
		private set;
	}
	
	// Use this for initialization
	void Start () {
		// The light state enum is read as a percentage: a slider value of 0.5 gives the enum value
		// 50.
		currLightState = (LightStateEnum)((int)(hSliderValue * 100));

		lightChangeSprites = new tk2dSprite[lightChangeObjects.Length];
		currColor = new Color[lightChangeObjects.Length];
		zOrder = new Dictionary<GameObject, float>();
		
		for(int i=0; i < lightChangeObjects.Length; i++){
			zOrder.Add(lightChangeObjects[i], lightChangeObjects[i].transform.position.z);
			lightChangeSprites[i] = lightChangeObjects[i].GetComponent<tk2dSprite>();
			
			lightChangeSprites[i].color = new Color(0,0,0);
			
			currColor[i] = lightChangeSprites[i].color;
			
			// Inspector values are given on a 0–255 scale and become 0–1 color components here, so
			// this conversion must run only once.
			maxTintValue[i] = maxTintValue[i] / 255f;
			maxStateChangeValue[i] = maxStateChangeValue[i] / 255f;
		}

		// Update takes the first and last dictionary entries as the lowest and highest z, so this
		// ordering must hold before the first frame.
		Utilities.OrderDictionaryByValue(ref zOrder);

		minCameraColor = minCameraColor/255f;
		maxCameraColor = maxCameraColor/255f;
	}

	void OnGUI(){
		hSliderValue = GUI.HorizontalSlider(new Rect(25, 25, 100, 30), hSliderValue, 0.0f, 1f);
	}
	
	// Update is called once per frame
	void Update () {
		if(isStateChanging){
			LerpLightState();
		}

		
		for(int i=0; i < lightChangeSprites.Length; i++){
			float newFunctionRange = maxFunctionValue - minFunctionValue;
			float relativeCurrZ = zOrder[lightChangeObjects[i]];
			float relativeMinZ = zOrder.ElementAt(0).Value;

			float zOrderPosition = newFunctionRange * (relativeCurrZ - relativeMinZ);

			float relativeLength = zOrder.ElementAt(zOrder.Count - 1).Value - zOrder.ElementAt(0).Value;

			// Maps the sprite's z linearly into minFunctionValue..maxFunctionValue: with those at
			// 1 and 3 and z running from 0 to 10, a z of 5 gives exponent 2, so a slider of 0.5
			// yields 0.25 of maxStateChangeValue.
			double newZPosition = zOrderPosition / relativeLength + minFunctionValue;
			
			float mult = (float)Math.Pow(hSliderValue, newZPosition);

			float targetTintValue = mult * maxStateChangeValue[i];
			
			Color lerpedColor = new Color(targetTintValue, targetTintValue, targetTintValue);
			
			// The sprite color is written only when it changes.
			if(lerpedColor != currColor[i]){
				currColor[i] = lightChangeSprites[i].color = lerpedColor;
			}
		}
			
		// Computes 1 - (s-1)^(2*powerCoef): with powerCoef 10, s = 1 gives 1 (the max camera
		// color), s = 0 gives 0 (the min), and s = 0.5 already gives almost 1.
		double newFunctionValue = (1 - Math.Pow(hSliderValue - 1, powerCoef * 2));
		float currCam = (float)((maxCameraColor - minCameraColor) * newFunctionValue + minCameraColor);
		
		Accessor.SceneManagerScript.MainCamera.backgroundColor = new Color(currCam, currCam, currCam);
	}
	
	public void LightStateChange(LightStateEnum lightState){
		if(currLightState < lightState){
			currLightStateAction = LightStateEnum.StateIncreased;
			// Starts outside the 0–1 range, so the slider eases in from above for an increase and
			// from below for a decrease.
			hSliderValue = 1.25f;
		} else if(currLightState > lightState){
			currLightStateAction = LightStateEnum.StateDecreased;
			hSliderValue = -0.1f;
		} 
		currLightState = lightState;
		toLightState = ((int)lightState)/100f;

		isStateChanging = true;
		LerpLightState();
	}

	void LerpLightState(){
		if((hSliderValue <= toLightState + 0.01 && currLightStateAction == LightStateEnum.StateDecreased) ||
		   (hSliderValue >= toLightState + 0.01 && currLightStateAction == LightStateEnum.StateIncreased)){
			// A factor of deltaTime*3 closes about 5% of the remaining gap per frame at 60 fps.
			hSliderValue = Mathf.Lerp(hSliderValue, toLightState, Time.deltaTime * 3f);
		}else{
			isStateChanging = false;
		}
	}
}
