/*
 * Copies its public color and scale fields onto a tk2dBaseSprite and/or a tk2dTextMesh on the same
 * object every frame, in the editor too, after seeding those fields from the component at Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class tk2dAnimationAdapter : MonoBehaviour
{
    private tk2dBaseSprite sprite;
    private tk2dTextMesh textMesh;

    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    void Start()
    {
        sprite = GetComponent<tk2dBaseSprite>();
        textMesh = GetComponent<tk2dTextMesh>();
        if (sprite != null) { color = sprite.color; scale = sprite.scale; }
        // If both components exist, the text mesh's values overwrite the sprite's.
        if (textMesh != null) { color = textMesh.color; scale = textMesh.scale; }
    }

    // Update is called once per frame
    void Update()
    {
        DoUpdate();
    }

    void DoUpdate()
    {
        if (sprite != null)
        {
            // Writes only when a value differs, so unchanged frames cost nothing.
            if (sprite.color != color || sprite.scale != scale)
            {
                sprite.color = color;
                sprite.scale = scale;
            }
        }
        if (textMesh != null)
        {
            if (textMesh.color != color || textMesh.scale != scale)
            {
                if (textMesh.color != color) textMesh.color = color;
                if (textMesh.scale != scale) textMesh.scale = scale;

                // The text mesh has to rebuild after a change; the sprite setters above need no
                // extra call.
                textMesh.Commit();
            }
        }
    }
}
