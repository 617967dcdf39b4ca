/*
 * A Scrollbar that also exposes isHeld to other code, true from a pointer press on it until the
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollbarWithEvents : Scrollbar
{
    public bool isHeld { get; private set; } 

    protected override void Start()
    {
        isHeld = false;
        base.Start();
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        isHeld = true;
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        isHeld = false;
        base.OnPointerUp(eventData);
    }
}
