/*
 * A parental gate window: it picks one of three shapes at random, shows the localised prompt with
 * the hold time, and passes only if the matching shape button is held longer than TIME_HOLD. Shape
 * buttons report presses through ButtonListener events; pressing a wrong shape or releasing too
 * early fires OnFail and closes the window, while a long enough hold fires OnSuccess through
 * OnAgeConfirmed and closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using DG.Tweening;
using DRARITEC.Cubes.UI;
using DRARITEC.Unity.Extensions;
using UnityUi.Localization;

namespace DRARITEC.Cubes.UI
{
public class ParentControlWindow : Window
{
    [SerializeField] protected float TIME_HOLD = 2f;
    [SerializeField] protected Text _questionLabel;
    [SerializeField] private ButtonListener[] _buttonShape;
    
    public Action OnSuccess = () => { };
    public Action OnFail = () => { };
    
    protected string _question;
    protected event Action ParentClose;
    private float _time;

    public override void Awake()
    {
        base.Awake();
        // Integer Random.Range excludes its upper bound, so the question is "0", "1" or "2"; it
        // picks the localisation key and is matched against button names.
        _question = UnityEngine.Random.Range(0, 3).ToString();
        _questionLabel.text = Localization.Get("PARENTSCONTROL_SHAPE_" + _question).Replace("{n}", TIME_HOLD.ToString());
        ParentClose += Close;
    }
    
    public override void Start()
    {
        base.Start();
        foreach (var button in _buttonShape)
        {
            button.BtnDown += OnPointerDown;
            button.BtnUp += OnPointerUp;
        }
        
        foreach (var button in _buttonsClose)
        {
            button.onClick.AddListener(OnClickButtonClose);
        }   
    }

    public override void Close()
    {
        foreach (var button in _buttonShape)
        {
            button.BtnDown -= OnPointerDown;
            button.BtnUp -= OnPointerUp;
        }
        ButtonListener.ResetButtonListener();
        base.Close();
    }

   
    public void ShowParentalControl()
    {
        Open();
    }
    
    protected virtual void OnAgeConfirmed()
    {
        OnSuccess?.Invoke();
    }

    private void OnPointerDown(PointerEventData eventData)
    {
        if (!eventData.pointerPress.name.Contains(_question))
        {
            OnFail.Invoke();
            ParentClose?.Invoke();
            return;
        }
        
        var script = eventData.pointerPress.GetComponent<ButtonListener>();

        // Each BtnDown call adds one frame's delta, so reaching TIME_HOLD needs repeated calls
        // while the button is held.
        _time += Time.deltaTime;

        if (_time > TIME_HOLD)
        {
            _time = 0;
            script.transform.DOScale(1f, .2f);
            OnAgeConfirmed();
            Close();
        }
    }
    
    private void OnPointerUp(PointerEventData eventData)
    {
        // Releasing before the accumulated time reaches TIME_HOLD counts as a failure; the timer
        // is reset either way.
        if (_time < TIME_HOLD)
        {
            OnFail.Invoke();
            ParentClose?.Invoke();
        }
        _time = 0;
    }

    /// <summary>
    /// Close buttons only report failure; this listener does not close the window itself.
    /// </summary>
    private void OnClickButtonClose() => OnFail.Invoke();
}
}
