using UnityEngine;
using System.Collections;

/// <summary>
/// The alchemist circle's light attack (child 0 of its "LightCarrier"): the beam sweeps out (the
/// texture offset scrolls to 0.5) and strikes the current boss, then fades; half way through the
/// fade the boss stage goes on (the circle gets new signs) unless the boss is dead. The object
/// hides itself when the beam is gone.
/// </summary>
public class AlchemistAttackScript : MonoBehaviour
{
	public float attackSpeed = 1f;
	public float alphaSpeed = 2f;

	public bool isActive;

	private Material _material;

	void Awake()
	{
		Init();
		if (!isActive)
		{
			gameObject.SetActive(false);
		}
	}

	private void Init()
	{
		if (_material == null)
		{
			_material = renderer.material;
		}
	}

	public IEnumerator Attack()
	{
		Init();
		BossScript boss = Accessor.BossStageMainManagerScript.curBoss;
		bool checkContinueCalled = false;

		isActive = true;
		_material.SetColor("_Color", Color.white);
		Vector2 uvOffset = new Vector2(0f, 0f);
		_material.SetTextureOffset("_MainTex", uvOffset);
		gameObject.SetActive(true);

		// The offset is clamped to exactly 0.5 afterwards because the last frame's step can
		// overshoot it.
		while (uvOffset.y < 0.5f)
		{
			uvOffset.y += attackSpeed * Time.deltaTime;
			_material.SetTextureOffset("_MainTex", uvOffset);
			yield return null;
		}
		uvOffset.y = 0.5f;
		_material.SetTextureOffset("_MainTex", uvOffset);

		// The beam has reached the boss.
		boss.HitByCharacter();

		Color tempColor = Color.white;
		while (tempColor.a > 0f)
		{
			tempColor.a -= alphaSpeed * Time.deltaTime;
			if (tempColor.a < 0.5f && !checkContinueCalled)
			{
				checkContinueCalled = true;
				boss.CheckIfCanContinue();
			}
			_material.SetColor("_Color", tempColor);
			yield return null;
		}

		ResetLightAttack();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Back to the start: no sweep and fully clear.
	/// </summary>
	public void ResetLightAttack()
	{
		Init();
		isActive = false;
		_material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
		Color color = Color.white;
		color.a = 0f;
		_material.SetColor("_Color", color);
	}
}
