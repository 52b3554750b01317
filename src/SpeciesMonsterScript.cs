/*
 * Holds a monster preview's parts and eases its scale toward a target set from outside. Awake
 * builds a part list from the children unless the object is named LockedPrefab. SetScaleTo chooses
 * whether Update grows or shrinks the scale until it snaps to the target. A second component only
 * logs when its renderer leaves view.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeciesMonsterScript : MonoBehaviour {
    public string OriginalName;
    bool isScalingBack,isScalingFocus;
    public float scaleValue;
    Vector3 currScale;
    private List<EnemyPart> enemyPartsList;

	void Awake () { 
        enemyPartsList = new List<EnemyPart>();
        if(name != "LockedPrefab")
        InitEnemyObject();
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        currScale = transform.localScale;

        if (isScalingBack) {
            // Each frame closes 8 × deltaTime of the remaining gap, and the snap fires within 0.01
            // of the target; for example, shrinking from 1.5 to 1 stops once x is at or below
            // 1.01.
            transform.localScale = currScale = Vector3.Lerp(currScale,new Vector3(scaleValue,scaleValue+0.001f,scaleValue), Time.deltaTime* 8);
            if (currScale.x <= scaleValue + 0.01) {
                transform.localScale = new Vector3(scaleValue,scaleValue+ 0.001f,scaleValue);
                isScalingBack = false;
            }
        }
        if (isScalingFocus) {
            transform.localScale = currScale = Vector3.Lerp(currScale, new Vector3(scaleValue, scaleValue + 0.001f, scaleValue), Time.deltaTime * 8);
            if (currScale.x >= scaleValue - 0.01) {
                transform.localScale = new Vector3(scaleValue,scaleValue + 0.001f, scaleValue);
                isScalingFocus = false;
            }
        }
	}

    /// <summary>
    /// isFocus true means growing toward the target, with the stop test x &gt;= target - 0.01.
    /// False means shrinking, with the stop test x &lt;= target + 0.01.
    /// </summary>
    public void SetScaleTo(float to,bool isFocus) {
        currScale = transform.localScale;
        isScalingFocus = isFocus;
        isScalingBack = !isFocus;
        scaleValue = to;
    }

    private void InitEnemyObject() {
        List<Transform> transformList = new List<Transform>();
        List<GameObject> spriteHolderList = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++) {
            transformList.Add(transform.GetChild(i));
            // Each child must have a child of its own, and that grandchild holds the sprite. A
            // name containing "sign" creates the part with its last argument true.
            spriteHolderList.Add(transform.GetChild(i).GetChild(0).gameObject);
            string partName =spriteHolderList[i].gameObject.name;
            tk2dSprite tempSprite = spriteHolderList[i].GetComponent<tk2dSprite>();
            
            if (partName.Contains("sign")) {
                enemyPartsList.Add(new EnemyPart(tempSprite, spriteHolderList[i].gameObject, null, true));
            } else {
                 enemyPartsList.Add(new EnemyPart(tempSprite, spriteHolderList[i].gameObject,null,false));
            }
        }
    }
}

public class SpeciesMonstieDisableScript : MonoBehaviour {

     #region BECAME VISIBLE CODES- OPTIMIZATION
    void OnBecameInvisible() {
        print("I'm invisible" + gameObject.name);
    }
    void OnBecameVisible() {
        
    }
    #endregion
}
