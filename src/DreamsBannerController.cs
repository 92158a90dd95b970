/*
 * Requests a banner after every Nth dream shown, counting across the controller's lifetime.
 */
using DRARITEC.Cubes.UI.Dreams;
using QuaroLor;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

public class DreamsBannerController : SceneObject
{
	[Dependency] public DreamsController DreamsController { get; private set; }
	[Dependency] public BannerManager BannerManager { get; private set; }

	[SerializeField] private int _dreamsCountToShowBanners = 2;

	private int _dreamsShownCount;

	private void OnEnable()
	{
		// Subscribes on enable and unsubscribes on disable, so dreams shown while disabled are not
		// counted.
		DreamsController.OnDreamShown += OnDreamShown;
	}

	private void OnDreamShown()
	{
		_dreamsShownCount++;
		// With the default of 2, a banner is requested after the 2nd, 4th, 6th dream and so on.
		if (_dreamsShownCount % _dreamsCountToShowBanners == 0)
		{
			BannerManager.ShowBannerIfPossible();
		}
	}

	private void OnDisable()
	{
		DreamsController.OnDreamShown -= OnDreamShown;
	}
}
