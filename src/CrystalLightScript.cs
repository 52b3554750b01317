/*
 * Plays a light beam effect and tests what it overlaps. Attack shows the object and scrolls the
 * main texture's vertical offset from 0 to 0.5 at attackSpeed per second. It then fades the
 * material's alpha from 1 to 0 at alphaSpeed per second and hides the object again. isActive is
 * true for the whole run. CheckIntersection compares this renderer's bounds with another object's
 * bounds after moving both onto the same z.
 */
using UnityEngine;
using System.Collections;

public class CrystalLightScript : MonoBehaviour
{
    public float attackSpeed;
    public float alphaSpeed;

    public bool isActive;

    private Material _material;
    private Transform _parentTransform;

    void Awake()
    {
        _material = renderer.material;
        _parentTransform = transform.parent;
        // The light stays hidden until Attack activates it.
        gameObject.SetActive(false);
    }

    public IEnumerator Attack()
    {
        bool checkContinueCalled = false;
        _material.SetColor("_Color", Color.white);
        isActive = true;
        gameObject.SetActive(true);
        Vector2 uvOffset = new Vector2(0f, 0f);
        uvOffset.y = 0f;
        _material.SetTextureOffset("_MainTex", uvOffset);
        // For example, with attackSpeed 1, the offset takes about half a second to reach 0.5. The
        // last frame can overshoot, which is why it is set to exactly 0.5 after the loop.
        while (uvOffset.y < 0.5f)
        {
            uvOffset.y += attackSpeed * Time.deltaTime;
            _material.SetTextureOffset("_MainTex", uvOffset);
            yield return null;
        }
        uvOffset.y = 0.5f;
        _material.SetTextureOffset("_MainTex", uvOffset);

        Color tempColor = Color.white;
        while (tempColor.a > 0f)
        {
            tempColor.a -= alphaSpeed*Time.deltaTime;
            if(tempColor.a < 0.5f && !checkContinueCalled)
            {
                checkContinueCalled = true;
            }
            _material.SetColor("_Color", tempColor);
            yield return null;
        }
        // The alpha is forced to exactly zero here because the last fade step can leave it
        // slightly negative.
        tempColor.a = 0f;
        _material.SetColor("_Color", tempColor);
        isActive = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// This resets the offset and makes the color fully transparent, but does not change whether
    /// the game object is active.
    /// </summary>
    public void ResetLightAttack()
    {
        isActive = false;
        Vector2 uvOffset = new Vector2(0f, 0f);
        uvOffset.y = 0f;
        _material.SetTextureOffset("_MainTex", uvOffset);
        Color color = Color.white;
        color.a = 0f;
        _material.SetColor("_Color", color);
    }

    public void DeactivateLight()
    {
        isActive = false;
        gameObject.SetActive(false);
    }

    public bool CheckIntersection(IEnterable obj)
    {
        var otherBounds = obj.GetBodyRenderer().bounds;

        Vector3 temp = otherBounds.center;
        // Moving the other bounds onto this renderer's z makes the test depend only on overlap in
        // x and y.
        temp.z = renderer.bounds.center.z;

        otherBounds.center = temp;

        return renderer.bounds.Intersects(otherBounds);
    }

    public bool CheckIntersection(Collider collider)
    {
        var otherBounds = collider.bounds;
        
        Vector3 temp = otherBounds.center;
        temp.z = renderer.bounds.center.z;

        otherBounds.center = temp;

        return renderer.bounds.Intersects(otherBounds);
    }

}
