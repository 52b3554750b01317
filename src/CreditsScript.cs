/*
 * Fades a credits screen in and out. Awake wraps each object in CreditObjects as a Credit holding
 * the tk2dTextMesh components beneath it, so CreditList must exist before LoadCredits or
 * UnloadCredits run. LoadCredits zeroes alphas, activates the object and staggers fade-ins: both
 * logos first, then each credit's texts in list order. UnloadCredits halts that sequence and fades
 * every item from its current alpha to zero together, then deactivates the object once
 * fadeOutDuration has passed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Credit {
	public GameObject gameObject;
	public List<tk2dTextMesh> textMeshList;

	public Credit(GameObject go) {
		gameObject = go;
		// Children are gathered once here, so text meshes added under the object later are not
		// faded.
		textMeshList = go.GetComponentsInChildren<tk2dTextMesh>().ToList();
	}
}

public class CreditsScript : MonoBehaviour {
	public float fadeDuration;
	public float fadeOutDuration;
	public float delayBetweenCredits;

	public tk2dSprite IxraRix;
	public tk2dSprite UnityLogo;
	public List<GameObject> CreditObjects;
	public List<Credit> CreditList;

	void Awake() {
		CreditList = new List<Credit>();
		foreach (GameObject creditGO in CreditObjects) {
			CreditList.Add(new Credit(creditGO));
		}
	}

	public void LoadCredits() {
		SetAllAlphas(0f);
		gameObject.SetActive(true);
		StartCoroutine("LoadCreditsProcess");
	}

	public void UnloadCredits() {
		// Stops the staggered load and any fade-ins still running so they don't fight the
		// fade-outs started next.
		StopAllCoroutines();
		StartCoroutine(UnloadCreditsProcess());
	}

	public IEnumerator LoadCreditsProcess() {
		StartCoroutine(Utilities.FadeVertexColor(IxraRix, fadeDuration, 0f, 1f));
		StartCoroutine(Utilities.FadeVertexColor(UnityLogo, fadeDuration, 0f, 1f));
		// With delayBetweenCredits at 1, the logos start at 0s and three credits start at 1s, 2s
		// and 3s; a last wait still runs after the final credit.
		yield return new WaitForSeconds(delayBetweenCredits);
		foreach (Credit credit in CreditList) {
			foreach (tk2dTextMesh textMesh in credit.textMeshList) {
				StartCoroutine(Utilities.FadeTextMeshColor(textMesh, fadeDuration, 0f, 1f));
			}
			yield return new WaitForSeconds(delayBetweenCredits);
		}
	}

	public IEnumerator UnloadCreditsProcess() {
		// Starting from the current alpha lets a half-faded item fade out from where it is instead
		// of jumping.
		StartCoroutine(Utilities.FadeVertexColor(IxraRix, fadeOutDuration, IxraRix.color.a, 0f));
		StartCoroutine(Utilities.FadeVertexColor(UnityLogo, fadeOutDuration, UnityLogo.color.a, 0f));
		foreach (Credit credit in CreditList) {
			foreach (tk2dTextMesh textMesh in credit.textMeshList) {
				StartCoroutine(Utilities.FadeTextMeshColor(textMesh, fadeOutDuration, textMesh.color.a, 0f));
			}
		}
		// Waiting the fade-out length lets the fades finish before deactivation, which would stop
		// them.
		yield return new WaitForSeconds(fadeOutDuration);
		gameObject.SetActive(false);
		yield return null;
	}

	/// <summary>
	/// Only IxraRix and the credit texts are set here; UnityLogo keeps whatever alpha it had.
	/// </summary>
	private void SetAllAlphas(float alpha) {
		Color logoColor = IxraRix.color;
		logoColor.a = alpha;
		IxraRix.color = logoColor;
		foreach (Credit credit in CreditList) {
			foreach (tk2dTextMesh textMesh in credit.textMeshList) {
				Color c = textMesh.color;
				c.a = alpha;
				textMesh.color = c;
			}
		}
	}
}
