using System;
using UnityEngine;

/// <summary>
/// Turns a tap on a tile into that tile's interaction. While active, a press of mouse button 0 casts
/// a ray from the main camera; the element adapter that is hit runs its interaction, then objClick
/// is raised.
/// </summary>
public class InputManager : MonoBehaviour
{
    public bool active = true;

    public Action objClick;

    /// <summary>
    /// Readies input for a new level.
    /// </summary>
    public void Initialize(Action<FinishLevelResults> _finishLevel, object _options)
    {
        active = true;
    }

    /// <summary>
    /// Stops input once the level has ended.
    /// </summary>
    public void LevelEnd(FinishLevelResults _results)
    {
        active = false;
    }

    void Update()
    {
        if (active && Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                // Interaction checks the button itself, so it must run in the frame of the press.
                IElementInteraction element = hit.collider.gameObject.GetComponent<IElementInteraction>();
                if (element != null)
                {
                    element.Interaction();

                    if (objClick != null)
                        objClick();
                }
            }
        }
    }
}
