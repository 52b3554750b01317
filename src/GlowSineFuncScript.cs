/*
 * Pulses the alpha of a tk2d sprite or text mesh on a sine wave while its renderer is enabled.
 */
using UnityEngine;

public class GlowSineFuncScript : MonoBehaviour {
	public SpriteTypeEnum SpriteType = SpriteTypeEnum.Sprite;
	private float _degree = 0f; 
	public float SecondsToMax;
	public float MaxAlpha;
	private float MinAlpha;
	private float _midAlpha;
	private float _currAlpha;
	
	private tk2dSprite _currSprite;
	private tk2dTextMesh _currTM;
	
	// Use this for initialization
	void Start () {
		if (SpriteType == SpriteTypeEnum.Sprite)
		{
			_currSprite = transform.GetComponent<tk2dSprite>();
			_currAlpha = _currSprite.color.a;
			// Only sprites take their starting alpha as MinAlpha; text meshes keep MinAlpha at 0.
			MinAlpha = _currAlpha;
		}
		else
		{
			_currTM = transform.GetComponent<tk2dTextMesh>();
			_currAlpha = _currTM.color.a;
		}
		
		_midAlpha = (MaxAlpha - MinAlpha)/2f + MinAlpha;
		
	}
	
	// Update is called once per frame
	void Update () {
	
		if (renderer.enabled)
			UpdateGlow();
	}
	
	void UpdateGlow()
	{
		// The angle advances by the fixed timestep on each rendered frame: fixedDeltaTime 0.02 and
		// SecondsToMax 2 add 3.6 degrees per frame.
		_degree += Time.fixedDeltaTime * 360f / SecondsToMax;
		_degree = _degree % 360;
		
		// Alpha swings around the midpoint by half the range: MinAlpha 0.2 and MaxAlpha 1 give 0.6
		// ± 0.4.
		_currAlpha = _midAlpha + (MaxAlpha - MinAlpha)/2*Mathf.Sin(Mathf.Deg2Rad*_degree);
		
		if (SpriteType == SpriteTypeEnum.Sprite)
		{
			Color oldColor = _currSprite.color;
			_currSprite.color = new Color(oldColor.r, oldColor.g, oldColor.b, _currAlpha);
		}
		else
		{
			Color oldColor = _currTM.color;
			_currTM.color = new Color(oldColor.r, oldColor.g, oldColor.b, _currAlpha);
			// A text mesh needs Commit to rebuild with the new color.
			_currTM.Commit();
		}
	}
}
