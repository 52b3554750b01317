/*
 * Base for menu buttons; subclasses define ButtonAction, run when pressed.
 */
using UnityEngine;

public abstract class MenuButton : MonoBehaviour
{
    private void Awake()
    {
        
    }

    public abstract void ButtonAction();
}
