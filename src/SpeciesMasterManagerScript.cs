/*
 * Switches between species browse panels using a row of buttons. Start gathers each panel's button
 * collider and leaves only the first panel's parent object active. Each UpdateFrame, driven from
 * outside, updates the active panel and then tracks one pressed button from press to release,
 * animating it down and up. The button's panel is shown only when the press and release points
 * pass the UI manager's distance check.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class SpeciesMasterManagerScript : MonoBehaviour {
    public List<SpeciesBrowseActiveScript> speciesBrowseScriptList;
    private List<Collider> _buttonColliderList;
    private Collider _activeCollider;
    private SpeciesBrowseActiveScript _activeSpeciesBrowseScript;
    private Vector3 _startPos;
    private bool _isActionPerforming;
    private float YmoveTo = -0.2f;
    private float ZmoveTo = 0.1f;
    private float ScaleTime = 0.1f;

    void Start() {
        // Needs at least one entry; the first panel is the one shown at start.
        _activeSpeciesBrowseScript = speciesBrowseScriptList[0];
        _buttonColliderList = new List<Collider>();
        foreach (SpeciesBrowseActiveScript browseScript in speciesBrowseScriptList) {
            _buttonColliderList.Add(browseScript.ButtonCollider);
            // Deactivating every panel parent and then reactivating the first leaves exactly one
            // visible.
            browseScript.transform.parent.gameObject.SetActive(false);
        }
        _activeSpeciesBrowseScript.transform.parent.gameObject.SetActive(true);
    }

    public void StartScene() {
        foreach (SpeciesBrowseActiveScript browseScript in speciesBrowseScriptList) {
            // Forwards to every panel, including the hidden ones.
            browseScript.StartScene();
        }
    }

    public void UpdateFrame() {
        if (_activeSpeciesBrowseScript != null) {
            _activeSpeciesBrowseScript.UpdateFrame();
        }
        CheckInput();
    }

    public void CheckInput() {
        if (Input.GetMouseButtonDown(0)) {
            _startPos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(Input.mousePosition);
            // Only the first collider under the pointer is taken, and its press animation runs.
            foreach (Collider buttonCollider in _buttonColliderList) {
                if (Utilities.RayCastToButtons(buttonCollider.gameObject, Accessor.SceneManagerScript.MainCamera)) {
                    _activeCollider = buttonCollider;
                    Accessor.UIButtonManagerScript.ButtonPressed(buttonCollider.gameObject, Accessor.UIManagerScript.bigButtonClickAmount.y, Accessor.UIManagerScript.bigButtonClickAmount.z, Accessor.UIManagerScript.clickTime, "linear");
                    break;
                }
            }
        }

        if (_activeCollider != null && Input.GetMouseButtonUp(0)) {
            Accessor.UIButtonManagerScript.ButtonReleased(_activeCollider.gameObject, Accessor.UIManagerScript.bigButtonClickAmount.y, Accessor.UIManagerScript.bigButtonClickAmount.z, Accessor.UIManagerScript.clickTime, "linear");
            Vector3 endPos = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(Input.mousePosition);
            // Both points get this transform's z, so the distance check compares only x and y.
            endPos = new Vector3(endPos.x, endPos.y, transform.position.z);
            _startPos = new Vector3(_startPos.x, _startPos.y, endPos.z);
            if (Accessor.UIManagerScript.IsInputDistanceValid(_startPos, endPos)) {
                // The collider came from the list built from these panels in Start, so the lookup
                // finds its panel.
                ActivateMasterObject(speciesBrowseScriptList.First(val => val.ButtonCollider == _activeCollider));
            }
        }

        if (_activeCollider != null) {
            // && binds tighter than ||, so this reads (held and no longer over the button) or
            // released. Either case releases the button and clears the press, so dragging off a
            // button cancels it.
            if (Input.GetMouseButton(0) && !Utilities.RayCastToButtons(_activeCollider.gameObject, Accessor.SceneManagerScript.MainCamera) || Input.GetMouseButtonUp(0)) {
                Accessor.UIButtonManagerScript.ButtonReleased(_activeCollider.gameObject, Accessor.UIManagerScript.bigButtonClickAmount.y, Accessor.UIManagerScript.bigButtonClickAmount.z, Accessor.UIManagerScript.clickTime, "linear");
                _activeCollider = null;
            }
        }
    }

    private void ActivateMasterObject(SpeciesBrowseActiveScript browseScript) {
        // Choosing the panel that is already shown does nothing.
        if (_activeSpeciesBrowseScript != browseScript) {
            _activeSpeciesBrowseScript.transform.parent.gameObject.SetActive(false);
            _activeSpeciesBrowseScript = browseScript;
            _activeSpeciesBrowseScript.transform.parent.gameObject.SetActive(true);
        }
    }
}
