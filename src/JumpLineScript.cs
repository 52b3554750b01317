/*
 * Draws a two-point line and fades it out. SetPositionsAndColor shows the line in its default
 * colors. InvokeFader runs a coroutine that lowers both ends' alpha to zero over FadeTime seconds.
 * ResetLineRenderer then removes the vertices and restores opaque colors for the next line.
 */
using UnityEngine;
using System.Collections;

public class JumpLineScript : MonoBehaviour 
{
	public		LineRenderer			JumpRenderer;
	
	private		float					_defStartAlpha;
	private		float					_defEndAlpha;
	
	public		Color					DefaultStartColor;
	public		Color					DefaultEndColor;
	public		float					FadeTime;
	
	private void Awake()
	{
		// Replaces any inspector-assigned renderer with the LineRenderer on this object.
		JumpRenderer						= transform.GetComponent<LineRenderer>();
	}
	
	public IEnumerator FadeRenderer() 
	{
		Color	currStartColor				= DefaultStartColor;
		Color	currEndColor				= DefaultEndColor;
		
		Color	targetStartColor			= new Color(DefaultStartColor.r, DefaultStartColor.g, DefaultStartColor.b, 0);
		Color	targetEndColor				= new Color(DefaultEndColor.r, DefaultEndColor.g, DefaultEndColor.b, 0);
		
		float time							= 0.0f;
		
		// time rises by deltaTime divided by FadeTime. For example, with FadeTime 0.5 at 60 fps it
		// rises by about 0.033 per frame, so the fade takes about 30 frames; Lerp clamps the last
		// step at full transparency.
		while(time < 1) 
		{
			float step						= (1f / FadeTime);
			time							+= step * Time.deltaTime;
			
			currStartColor					= Color.Lerp(DefaultStartColor, targetStartColor, time);
			currEndColor					= Color.Lerp(DefaultEndColor, targetEndColor, time);
				
			JumpRenderer.SetColors(currStartColor, currEndColor);
			
			yield return null;
		}

		ResetLineRenderer();
	}
	
	public void SetPositionsAndColor(Vector3 start, Vector3 end)
	{
		JumpRenderer.SetVertexCount(2);
		
		JumpRenderer.SetPosition(0, start);
		JumpRenderer.SetPosition(1, end);
		
		JumpRenderer.SetColors(DefaultStartColor, DefaultEndColor);
	}
	
	public void ResetLineRenderer()
	{
		JumpRenderer.SetVertexCount(0);
		JumpRenderer.SetColors(DefaultStartColor, DefaultEndColor);
	}
	
	public void SetWidth(float startWidth, float endWidth)
	{
		JumpRenderer.SetWidth(startWidth, endWidth);
	}
	
	public void InvokeFader()
	{
		// Each call starts a separate coroutine, so overlapping calls all set the colors each
		// frame.
		StartCoroutine(FadeRenderer());
	}
}
