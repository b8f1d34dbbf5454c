/*
 * Shows a slot's label and optional sprite and turns a pointer click into a callback. The first
 * initializer routes the click to an owning list's PressedSlot, and the second calls an action
 * directly with this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class UniversalSlotComponent : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler {

    public Text nameText;
    public Image image;

    private IUniversalList<UniversalSlotComponent> universalList;

    private System.Action<UniversalSlotComponent> answerAction;

    public bool mobile;
    public bool desktop;

    public void InitializeSlotComponent(IUniversalList<UniversalSlotComponent> _list, string _buttonText)
    {
        universalList = _list;

        nameText.text = _buttonText;
    }

    /// <summary>
    /// This path leaves universalList unset, so clicks reach only the given action.
    /// </summary>
    public void InitializeSlotComponent(System.Action<UniversalSlotComponent> _answerAction, string _buttonText, Sprite _sprite)
    {
        nameText.text = _buttonText;

        // The image is optional, and the sprite is assigned only when one is wired.
        if(image != null)
            image.sprite = _sprite;

        answerAction = _answerAction;

    }

    public void OnPointerClick (UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Only movement under 0.5 in x and y, either way, counts as a tap, so drags do nothing.
        if (Mathf.Abs(eventData.delta.x) < 0.5f)
        {
            if (Mathf.Abs(eventData.delta.y) < 0.5f)
            {
                // Both targets are checked independently, so a component initialized both ways
                // notifies both, the list first.
                if (universalList != null)
                {
                    universalList.PressedSlot(this);

                }

                if (answerAction != null)
                {
                    answerAction(this);
                }
            }
            
        }
    }
}
