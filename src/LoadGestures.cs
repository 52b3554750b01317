/*
 * Builds the gesture templates once at startup and keeps them across scene loads. Every TextAsset
 * under Resources/GestureXMLs is parsed as XML, and its point elements become a list of Vector2.
 * Load wraps each list in a Gesture, normalizes every unistroke through ProtractorProcess and sets
 * the gesture type from the file name. The resulting templates are stored in allGestureList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using System.Xml.Linq;
using System.Xml.XPath;

public class LoadGestures : MonoBehaviour{

	public List<Gesture> allGestureList;
	public List<XDocument> xDocumentList;
	UserScript userScript;
	
	GameObject User;

	void Awake () {
		//Game scope script
		DontDestroyOnLoad(this);	
		// The type identifier is set up before any file is read, because Load names each template
		// through it.
		TypeIdentifier.InitTypeIdentifier();
		xDocumentList = new List<XDocument>();
		allGestureList = new List<Gesture>();

		var gestureFiles = Resources.LoadAll("GestureXMLs", typeof(TextAsset));
		foreach(UnityEngine.Object gestureFile in gestureFiles){
			XDocument doc = XDocument.Parse(gestureFile.ToString());
			allGestureList.Add(Load(XmlToPointListNew(doc), gestureFile.name));
		}
	}

	// Use this for initialization
	void Start () {
	}	
	
	// Update is called once per frame
	void Update () {
		
	}	
	
	//Shuffles gesture templates a bit (for more random order)
	public void Shuffle(GameObject[] array){
		// Shuffles the array in place with Fisher–Yates: each pass swaps the last unshuffled slot
		// with a random index up to and including it, so an array of 4 gets three swaps.
		System.Random _random = new System.Random();
		int n = array.Length;
		while(n > 1){
			int rnd = _random.Next(n);
			n--;
			
			GameObject temp = array[n]; 
			array[n] = array[rnd]; 
			array[rnd] = temp; 
		}
	}
	
	
	Gesture Load(List<Vector2> pointList, string fileName){
		Gesture Template = new Gesture(pointList);
		ProtractorProcess(ref Template);
		Template.type = TypeIdentifier.IdendifyGestureType(fileName);
		return Template; 
	}
	
	List<Vector2> XmlToPointList(XDocument doc){
		List<Vector2> pointList = new List<Vector2>();
		//See the namespace variable in the file
		XNamespace nameSpace = "NOISchema.xsd";
		
		IEnumerable<XElement> geoPoints = doc.Descendants(nameSpace + "GEO_POINT");
		foreach (var element in geoPoints){
			string x = element.Attribute("x").Value;
			string y = element.Attribute("z").Value;
			//Double negative in x coordinate is becuase SIFTEO the x coordinate is reversed and
			//double precision
			pointList.Add(new Vector2((float)Convert.ToDouble(x, CultureInfo.InvariantCulture) * -1 ,(float)Convert.ToDouble(y, CultureInfo.InvariantCulture)));
		}
		return pointList;
	}
	
	List<Vector2> XmlToPointListNew(XDocument doc){
		List<Vector2> pointList = new List<Vector2>();
		
		IEnumerable<XElement> geoPoints = doc.Descendants("point");
		foreach (var element in geoPoints){
			string x = element.Attribute("x").Value;
			string y = element.Attribute("y").Value;
			// Parsing with the invariant culture reads a decimal point the same way on any device
			// locale; a point missing its x or y attribute throws.
			pointList.Add(new Vector2((float)Convert.ToDouble(x, CultureInfo.InvariantCulture) ,(float)Convert.ToDouble(y, CultureInfo.InvariantCulture)));
		}
		return pointList;
	}
	
	void ProtractorProcess(ref Gesture G){
		List<Vector2> gesturePoints = new List<Vector2>();
		
		foreach(Unistroke U in G.unistrokes){
			// Each stroke's own points are resampled, and its vector is built from them before the
			// normalizing steps below.
			U.points = GestureRecognizer.Resample(U.points, 16f);
			gesturePoints.AddRange(U.points);
			
			U.vector = GestureRecognizer.Vectorize(U.points, true);
			
			gesturePoints = GestureRecognizer.RotateToZero(gesturePoints);
			gesturePoints = GestureRecognizer.ScaleToSquare(gesturePoints, 250f);
			gesturePoints = GestureRecognizer.TranslateToOrigin(gesturePoints);

			// The start and end points come from the rotated, scaled and translated points.
			U.startPoint = gesturePoints[0];
			U.endPoint = gesturePoints[gesturePoints.Count - 1];
			

			// Clearing the list for each stroke keeps every unistroke's start and end drawn only
			// from its own points.
			gesturePoints.Clear();
		}
	}
}
