/// <summary>
/// Shared public types: color channel selectors, a config callback delegate, a serializable HUD
/// button entry, and web view orientation and transition options.
/// </summary>
public enum ColorValues {
	R,
	G,
	B,
	A,
	Hue,
	Saturation,
	Value,
}

public delegate void ConfigUpdateHandler (YandexAppMetricaConfig config);

[System.Serializable]
public struct HUDComponents {
	public string button_name;
	public UnityEngine.Transform prefab;
	public bool isActive;
}

public enum UniWebViewOrientation {
	Portrait,
	LandScape,
}

public enum UniWebViewTransitionEdge {
	None,
	Top,
	Left,
	Bottom,
	Right,
}
