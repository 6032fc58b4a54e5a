using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A Button that also reports a long press: onPress once the pointer has been held down for
/// pressDurationTime seconds, OnPressEnd when that press is released. A long press is not a click.
/// </summary>
public class ButtonExtension : Button, IPointerDownHandler, IPointerUpHandler
{
    public float pressDurationTime = 0.5f;
    public UnityEvent onPress = new UnityEvent();
    public UnityEvent OnPressEnd = new UnityEvent();

    private bool isDown, isLongPress;
    private float downTime;

    private void Update()
    {
        if (!isDown || isLongPress) return;
        downTime += Time.unscaledDeltaTime;
        if (downTime < pressDurationTime) return;
        isLongPress = true;
        onPress.Invoke();
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        isDown = true;
        isLongPress = false;
        downTime = 0;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        isDown = false;
        if (isLongPress) OnPressEnd.Invoke();
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (!isLongPress) base.OnPointerClick(eventData);
    }
}
