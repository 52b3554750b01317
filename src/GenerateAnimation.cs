/*
 * Records the world position of every CharacterJoint in the scene once per physics step for
 * recordTime seconds, then writes the samples to an XML file. WaitForRope polls each frame until
 * an object named "nJoint_1" exists, fills nodeList with the joints and starts
 * RecordPositionsOfNodes. That coroutine calls NodeListToXml once the timer runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml;
using System.Text;

/// <summary>
/// Pairs one scene object with the positions sampled or replayed for it, in time order.
/// </summary>
public class NodeAndPosList
{
	public GameObject Node;
	public List<Vector3> PosList;

	public NodeAndPosList(GameObject node)
	{
		Node = node;
		PosList = new List<Vector3>();
	}
}

public class GenerateAnimation : MonoBehaviour 
{
	/// <summary>
	/// Created in Awake so it already exists when the coroutines started from Start append to it.
	/// </summary>
	List<NodeAndPosList> nodeList;

	public float recordTime = 5f;

	void Awake()
	{
		nodeList = new List<NodeAndPosList>();
	}
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(WaitForRope());
	}

	IEnumerator WaitForRope()
	{
		// Polls once per frame; if the object never appears, this coroutine keeps waiting and
		// nothing is recorded.
		while(GameObject.Find("nJoint_1") == null)
		{
			Debug.Log("bulamadı");
			yield return null;
		}
		Debug.Log("deniz");

		//tüm kemikleri tek teke nodelist'e ekleyerek postiion recordunu baþlatýyoruz
		var gos = FindObjectsOfType(typeof(CharacterJoint));
		Debug.Log(gos.Length);
        for( int i = 0; i < gos.Length ; i++)
		{
			// The order returned here becomes the order of the <node> elements in the file.
			nodeList.Add(new NodeAndPosList((gos[i] as CharacterJoint).gameObject));	
		}

		StartCoroutine(RecordPositionsOfNodes());
	}

	IEnumerator RecordPositionsOfNodes()
	{
		// Time.deltaTime read after WaitForFixedUpdate gives the fixed step, so with a 0.02 s step
		// and recordTime 5 each node gets about 250 samples.
		float timer = recordTime;
		//belirlenen süre boyunca her kemiðin aspos'unu kaydediyorum
		while(timer > 0)
		{
			foreach(var node in nodeList)
			{
				node.PosList.Add(node.Node.transform.position);
			}

			timer -= Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
		//dosyýna yazýyorum
		NodeListToXml();
	}

	void NodeListToXml()
	{
		//cloneSkeletonAnimation
		string fileName = "NodePositionXML";

		//element oluþturmak için stirng ý olutþuyorum
		string xmlFakeReadString = "<?xml version=\"1.0\"?>";
		xmlFakeReadString += "<nodes>";
		foreach(var nodeAndPos in nodeList)
		{
			Debug.Log(nodeAndPos.PosList.Count);
			xmlFakeReadString += "<node>";
			foreach(var pos in nodeAndPos.PosList)
			{
				xmlFakeReadString += "<pos";
				// InvariantCulture keeps '.' as the decimal separator so PlayAnimation can parse
				// it back; z is not written.
				xmlFakeReadString += " x =\"" + pos.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\" ";
				xmlFakeReadString += " y =\"" + pos.y.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\" ";
				xmlFakeReadString += "/>";
			}
			xmlFakeReadString += "</node>";
		}
		xmlFakeReadString += "</nodes>";

		//load the fake xml
		XDocument xmlDoc = XDocument.Parse(xmlFakeReadString);

		//setup settings and save document to disk
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Encoding = new ASCIIEncoding();
		// The path is relative to the working directory, so the file lands where
		// Resources.LoadAll("NodePositionXML") looks in the editor.
		using (XmlWriter writer = XmlWriter.Create("Assets/Resources/"+fileName+".xml", settings))
		{
			xmlDoc.Save(writer);
		}
		Debug.Log(Application.persistentDataPath);
	}
}
