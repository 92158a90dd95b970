/*
 * Turns pointer down and up into per-frame callbacks, with a scale tween on each. While the
 * pointer is held, BtnDown is raised on every Update; on release, BtnUp is raised once and the
 * stored event is cleared. A static count shared by all instances suppresses BtnDown on
 * single-touch listeners while more than one is pressed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool _pressed;
    private PointerEventData _currentEvent;
    [SerializeField] private bool _isMultiTouch;
        
        [SerializeField] private float _maxScale = 1f;

    public event System.Action<PointerEventData> BtnDown;
    public event System.Action<PointerEventData> BtnUp;

    static int _pressedButtonsCount = 0;

    public void OnPointerDown(PointerEventData eventData)
    {
        _pressedButtonsCount++;
        transform.DOScale(_maxScale, 0.2f);
        _currentEvent = eventData;
        _pressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _pressedButtonsCount--;
        // Clamped at zero, since a release after ResetButtonListener would otherwise drive the
        // count negative.
        _pressedButtonsCount = Mathf.Max(0, _pressedButtonsCount);
        transform.DOScale(1f, 0.2f);
        _currentEvent = eventData;
        _pressed = false;
    }

    private void Update()
    {
        if (_currentEvent != null)
        {
            if (_pressed)
            {
                if (BtnDown != null)
                {
                    // Example: with two listeners held the count is 2, so non-multi-touch
                    // listeners stop raising BtnDown until one is released.
                    if (_pressedButtonsCount == 1 || _isMultiTouch)
                    {
                        BtnDown(_currentEvent);
                    }
                }
            }
            else
            {
                if (BtnUp != null)
                {
                    BtnUp(_currentEvent);
                }

                _currentEvent = null;
            }
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            transform.DOScale(1f, 0.2f);
        }
    }

    public static void ResetButtonListener()
    {
        _pressedButtonsCount = 0;
    }
}
