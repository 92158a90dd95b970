/*
 * Fades the scene's linear fog from the values captured at enable time to the serialized color and
 * distances once _ChangeFog is set.
 */
using UnityEngine;

public class FogController : MonoBehaviour
{
    [SerializeField]
    private Color _FogColor;
    [SerializeField]
    private bool _ChangeFog;

    private Color _PreviousFogColor;
    private float _PreviousFogStart;
    private float _PreviousFogEnd;
    private float _Timer;

    [SerializeField]
    private float _FogStart = 4.9f;
    [SerializeField]
    private float _FogEnd = 42.4f;
    [SerializeField]
    private float _ChangeFogSpeed = 10f;

    private void OnEnable()
    {
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fog = true;
        _PreviousFogColor = RenderSettings.fogColor;
        _PreviousFogStart = RenderSettings.fogStartDistance;
        _PreviousFogEnd = RenderSettings.fogEndDistance;
    }

    private void Update()
    {
        if (!_ChangeFog)
            return;

        _Timer += Time.deltaTime;
        // t is not clamped here, but Lerp clamps it, so at speed 10 the fade completes after 0.1
        // seconds and later frames hold the target values.
        float t = _Timer * _ChangeFogSpeed;
        RenderSettings.fogColor = Color.Lerp(_PreviousFogColor, _FogColor, t);
        RenderSettings.fogStartDistance = Mathf.Lerp(_PreviousFogStart, _FogStart, t);
        RenderSettings.fogEndDistance = Mathf.Lerp(_PreviousFogEnd, _FogEnd, t);
    }
}
