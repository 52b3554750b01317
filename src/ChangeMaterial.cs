/*
 * Counts WaitTime down each frame and, once it reaches zero, gives WhiteMaterial to the first
 * child of every direct child, one time only.
 */
using UnityEngine;

public class ChangeMaterial : MonoBehaviour 
{
	public float WaitTime;
	public bool isChanged;

	public Material WhiteMaterial, BlackMaterial;
	
	void Start () 
	{

	}
	
	void Update () 
	{
		if(!isChanged)
		{
			WaitTime -= Time.deltaTime;
		}

		if(WaitTime <= 0 && !isChanged)
		{
			for(int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).GetChild(0).renderer.material = WhiteMaterial;
			}

			isChanged = true;
		}
	}
}
