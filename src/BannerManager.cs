/*
 * Gates banner display for the banner system. Init marks whether this is the first launch by
 * checking and then writing a PlayerPrefs key, and no banner is shown on that first launch. It
 * also opens the parental-control window and raises AgeConfirmed once the window reports success.
 */
using System;
using System.Collections;
using DRARITEC.Cubes.UI;
using QuaroLor;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

public class BannerManager : SceneObject, IParentalControl
{
	private const string FirstRunKey = "banners.first_run";

	private QuaroLorMain _bannerSystem;

	public event Action AgeConfirmed;

	private bool FirstRun { get; set; }

	[Dependency] public UIController UiController { get; set; }

	private void Start()
	{
		Init();

		// Keeps the manager alive across scene loads, so FirstRun stays fixed for the whole
		// session.
		DontDestroyOnLoad(this);
	}

	private void Init()
	{
		_bannerSystem = QuaroLorMain.Instance;

		// True only when the key was absent; writing it right away means the next launch is no
		// longer first.
		FirstRun = !PlayerPrefs.HasKey(FirstRunKey);
		PlayerPrefs.SetInt(FirstRunKey, 1);
		PlayerPrefs.Save();
	}

	public void ShowBannerIfPossibleWithDelay(float delay)
	{
		StartCoroutine(WaitAndTryToShowBanner(delay));
	}

	private IEnumerator WaitAndTryToShowBanner(float delay)
	{
		yield return new WaitForSeconds(delay);
		ShowBannerIfPossible();
	}

	[ContextMenu("ShowBannerIfPossible")]
	public void ShowBannerIfPossible()
	{
		TryToShowBanner();
	}

	private void TryToShowBanner()
	{
		// FirstRun is set only in Init, so on the first launch every request is ignored for the
		// whole session.
		if (!FirstRun)
		{
			_bannerSystem.ShowBannerIfPossible();
		}
	}

	public void ShowParentalControl()
	{
		var window = UiController.ShowParentControl();
		// Each call subscribes to the newly returned window, so a success raises AgeConfirmed once
		// per window.
		window.OnSuccess += OnParentalControlPassed;
	}

	private void OnParentalControlPassed()
	{
		AgeConfirmed?.Invoke();
	}
}
