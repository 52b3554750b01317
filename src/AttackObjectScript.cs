using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Draws a jagged bolt from spawn to target with a LineRenderer that grows, triggers the hit, then
/// shrinks from the start.
/// </summary>
public class AttackObjectScript : MonoBehaviour {

	public int pointCount;
	public float maxDiff;
	
	public int attackStep;
	public int lineRendererRemoveStep;

	private Vector3[]			_pointPath;
	private List<Vector3>		_curvePoints;
	// Line Renderer being set at in coroutines in order to create flashing effect
	private List<Vector3>		_lineNodePos;
	
	private Vector3				_spawnPos;
	private Vector3				_targetPos;

	private LineRenderer		_lineRenderer;
	
	void Awake()
	{
		// Initialize arrays and lists
		_pointPath 		= new Vector3[pointCount + 1];
		_curvePoints	= new List<Vector3>();
		_lineNodePos	= new List<Vector3>();
		
		// Cache the LineRenderer
		_lineRenderer 	= GetComponent<LineRenderer>();
			
		// Disable LR
		_lineRenderer.enabled = false;
	}
	
	public IEnumerator Attack(Vector3 spawnPos, Vector3 targetPos)
	{
		_spawnPos 	= spawnPos;
		_targetPos 	= targetPos;
		
		// Reset Attack
		ResetAttack();

		// Generate nodes to be followed by Line Renderer
		GeneratePathNodes();
		// Generates Midpoints so tails are more clear
		SetCurvePoints();	
		// Generetaing nodes to be used for the Line Renderer for a smoother effect
		SetLineRendererNodes();

		// Start Drawing while growing
		yield return StartCoroutine(Draw());
	}
	
	// Set the lineRenderer according to _pointPath
	IEnumerator Draw()
	{
		// Vertex 0 is the spawn position, so drawing begins at index 1.
		int tempNodeIndex = 1;
		_lineRenderer.SetVertexCount(1);
		_lineRenderer.SetPosition(0, _spawnPos);

		_lineRenderer.enabled = true;
		while(tempNodeIndex < _lineNodePos.Count)
		{
			// Adds attackStep vertices per frame; a value of 0 or less never advances and loops
			// forever.
			for (int i = 0; i < attackStep; ++i) 
			{
				if(tempNodeIndex >= _lineNodePos.Count)
					break;

				_lineRenderer.SetVertexCount(tempNodeIndex + 1);
				_lineRenderer.SetPosition(tempNodeIndex, _lineNodePos[tempNodeIndex]);
				++tempNodeIndex;
			}
			yield return null;
		}

		// Activate Hit Effect
		Accessor.ParticleManagerScript.Activate_HitToLum(_targetPos);
		// Activate Circle Shake
		Accessor.AlchemistCircleScript.ShakeCircle();

		while(_lineNodePos.Count > 0)
		{
			// Removes lineRendererRemoveStep nodes from the front each frame, so the tail retreats
			// toward the target; 0 or less never ends.
			for (int i = 0; i < lineRendererRemoveStep; ++i) 
			{
				if(_lineNodePos.Count == 0)
					break;

				_lineNodePos.RemoveAt(0);
			}

			_lineRenderer.SetVertexCount(_lineNodePos.Count);
			for (int i = 0; i < _lineNodePos.Count; ++i) 
				_lineRenderer.SetPosition(i, _lineNodePos[i]);
			yield return null;
		}

		// Deactivate Line Renderer
		_lineRenderer.enabled = false;
	}
	
	public void DeactivateAttack()
	{
		// Reset Attack
		ResetAttack();
	}
	
	//</Public Methods>
	
	//<Private Methods>
	
	// Reset Attack
	void ResetAttack()
	{
		_curvePoints.Clear();
		_lineNodePos.Clear();
		_lineRenderer.SetVertexCount(0);
	}
	
	/// <summary>
	/// Places pointCount-1 inner points evenly along the line, each pushed sideways by a random
	/// offset on a random side.
	/// </summary>
	void GeneratePathNodes()
	{
		Vector3 vndir  = _targetPos - _spawnPos;
		float fDistance = 0.0f;
		
		vndir.Normalize();
		fDistance = Vector3.Magnitude(_targetPos - _spawnPos);
		
		Vector3 	vndir_Perp;
		Vector3 	vnPos;
		Vector3 	vnPos_Diff;
		
		// Step length along the line; for example a distance of 10 with pointCount 5 gives 2.
		float fCur_ParticlePos = fDistance / pointCount;
		
		// In-plane perpendicular in XY, obtained by rotating the direction 90 degrees.
		vndir_Perp = new Vector3(-vndir.y, vndir.x, vndir.z);
		
		float fPosdiff;
		float fMax = maxDiff;
		float fBorder = 1.0f;
		
		float fPosDiff = fMax / 10.0f;
		
		// Add first point
		vnPos = _spawnPos;
		_pointPath[0] = vnPos;
		
		// Generate remaining points with 10 difference
		float fmax = 0.0f, fmin = 0.0f;
		
		

		fmax += fPosDiff;
		fBorder = 1.0f;
		
		for(int i = 1; i < pointCount; i++)
		{
			// The allowed offset band widens each step: with maxDiff 10 the ranges are [0,1],
			// [1,2], [2,3] and so on, so later points swing further.
			fPosdiff 	= Utilities.NextFloat(fmin,fmax);
			int rand    = Utilities.NextInt(0,2);
			if(rand == 0 )
			{
				fBorder = 1.0f;
				
			}
			else
			{
				fBorder = -1.0f;
				
			}
			fPosdiff	*= fBorder;
			
			vnPos			+= vndir * fCur_ParticlePos;
			vnPos_Diff		= vnPos + vndir_Perp * fPosdiff;

			// Keeps the z of the straight-line point so the offset stays in the XY plane.
			_pointPath[i] 	= new Vector3(vnPos_Diff.x, vnPos_Diff.y, vnPos.z);
			fBorder			*= -1;
			
			fmin 	= fmax;		
			fmax 	+= fPosDiff;
		}
		
		// Add last point
		vnPos			= _targetPos;
		_pointPath[pointCount] 	= vnPos;
		
		
	}
	
	void SetCurvePoints()
	{
		// New List
		// Set list 3 by 3
		_curvePoints.Clear();

		_curvePoints.Add(_pointPath[0]);

		// Interleaves midpoints so that each inner path point becomes a quadratic control between
		// two midpoints, producing rounded kinks.
		for(int i = 1; i < _pointPath.Length - 2; ++i)
		{
			_curvePoints.Add(_pointPath[i]);

			Vector3 temp = (_pointPath[i] + _pointPath[i + 1]) / 2;
			_curvePoints.Add(temp);

		}

		_curvePoints.Add(_pointPath[_pointPath.Length - 2]);
		_curvePoints.Add(_pointPath[_pointPath.Length - 1]);
	}

	void SetLineRendererNodes()
	{
		// Set in our node for every t between 0 and 1, iterating with 0.21
		for(int i = 0;  i < _curvePoints.Count - 2;  i += 2)
		{
			// Samples t at 0, 0.21, 0.42, 0.63 and 0.84; t = 1 is skipped by float steps, so each
			// segment's end point appears as the next segment's start.
			for(float t = 0.0f; t <= 1; t += 0.21f)
			{
				Vector3 point = GetPoint(t, _curvePoints[i], _curvePoints[i + 1], _curvePoints[i + 2]);
				_lineNodePos.Add(point);
			}
		}

		// Add the last point manually
		_lineNodePos.Add(_curvePoints[_curvePoints.Count - 1]);
	}

	/// <summary>
	/// Quadratic Bezier: (1-t)^2 p0 + 2t(1-t) p1 + t^2 p2.
	/// </summary>
	Vector3 GetPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2) 
	{
		float u 	= t;
		float w 	= 1.0f - t;
		float wSqr 	= w * w;
		float uSqr 	= u * u;
		
		Vector3 point = wSqr * p0 + 2 * u * w * p1 + uSqr * p2;
		
		return point;
	}
	//</Private Methods>
}
