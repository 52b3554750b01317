/*
 * Loads recorded node positions from XML and creates one prefab instance per <node>. Each x,y pair
 * is scaled by AnimationScale and offset to RopeStartPosObject. A coroutine then moves every node
 * to its next sample once per physics step. At each step it also draws a cubic curve through the
 * first four nodes with the LineRenderer.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Linq;
using System.Collections.Generic;

public class PlayAnimation : MonoBehaviour 
{
	List<NodeAndPosList> nodeList;
	LineRenderer lineRenderer;

	public GameObject nodeGameObjectPrefab;

	public GameObject RopeStartPosObject;
	public float AnimationScale = 1;
	// Use this for initialization
	void Awake () 
	{
		nodeList = new List<NodeAndPosList>();
		lineRenderer = GetComponent<LineRenderer>();

		//load the pre-written xml.
		var nodePositionFiles = Resources.LoadAll("NodePositionXML",typeof(TextAsset));
				
		//loop through each item in the loaded list.
		foreach (var nodePositionFile in nodePositionFiles) 
		{ 
			// Load the file data
			XDocument xmlDoc = XDocument.Parse(nodePositionFile.ToString()); 
			
			//her bir nodedaki pozisyonlarý tek tek istliyorum
			nodeList = XmlToNodeList(xmlDoc);
		}

		StartCoroutine(PlayAnimationCoroutine());
	}

	List<NodeAndPosList> XmlToNodeList(XDocument doc)
	{
		//karakterin rope baþýnýn konumu, animasyona ona göre transform edececk,
		var zeroPoint = RopeStartPosObject.transform.position;

		var list = new List<NodeAndPosList>();
		string xPos, yPos;
		GameObject node;
		foreach(var element in doc.Descendants("node"))
		{
			node = Instantiate(nodeGameObjectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			list.Add(new NodeAndPosList(node));

			foreach(var pos in element.Descendants("pos"))
			{
				xPos = pos.Attribute("x").Value;
				yPos = pos.Attribute("y").Value;
				//AnimationScale ile orijinal baðlantý animasyonuna göre runtime cloneSkeletondaki rope boyutunda animasyon üretebileceðiz.
				list[list.Count - 1].PosList.Add( new Vector3( (float)System.Convert.ToDouble( xPos, System.Globalization.CultureInfo.InvariantCulture ) * AnimationScale + zeroPoint.x,
				                                              (float)System.Convert.ToDouble( yPos, System.Globalization.CultureInfo.InvariantCulture ) * AnimationScale + zeroPoint.y, 0 ) );
			}
		}
		return list;
	}

	IEnumerator PlayAnimationCoroutine()
	{
		int i = 0;
		
		// The frame count comes from node 0, and at least four nodes are needed for the curve
		// below.
		while(i < nodeList[0].PosList.Count)
		{
			foreach(var node in nodeList)
			{
				node.Node.transform.position = node.PosList[i];
			}

			SetLineRenderer( nodeList[0].PosList[i],
			                 nodeList[1].PosList[i],
			                 nodeList[2].PosList[i],
			                 nodeList[3].PosList[i] );
						
			yield return new WaitForFixedUpdate();
			i++;
		}
	}
	
	void SetLineRenderer(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)//start, middle, middle, end
	{
		lineRenderer.SetVertexCount(2);
		Vector3 interpolated;
		int i = 0;
		// t goes from 0 in steps of 0.05 toward 1; the first two points reuse the preset vertices,
		// and each later point grows the vertex count by one.
		for( float t = 0 ; t <= 1f ; t+= 0.05f)
		{
			interpolated = GetPoint(t, p0, p1, p2, p3 ); 
			
			if(i < 2)
				lineRenderer.SetPosition( i , interpolated);
			else
			{
				lineRenderer.SetVertexCount(i+1);
				lineRenderer.SetPosition( i , interpolated);
			}
			
			i++;
		}
	}
	
	
	/// <summary>
	/// Cubic Bezier in polynomial form: a, b and c are its coefficients, t = 0 yields p0 and t = 1
	/// yields p0+a+b+c = p3; the result's z is 0.
	/// </summary>
	Vector3 GetPoint (float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3 ) 
	{
		float ax = 3*(p1.x - p0.x);
		float ay = 3*(p1.y - p0.y);
		float bx = 3*(p2.x - p1.x) - ax;
		float by = 3*(p2.y - p1.y) - ay;
		
		float cx = p3.x - p0.x - ax - bx;
		float cy = p3.y - p0.y - ay - by;
		
		float tC = t * t * t;
		
		float tS = t * t;
		
		float x = (cx * tC) + ( bx * tS ) + (ax * t ) + p0.x;
		float y = (cy * tC) + ( by * tS ) + (ay * t ) + p0.y;
		
		return new Vector2(x,y);
	}
}
