/*
 * Plays a configured sound when clicked, through a custom click interface, a plain Click method or
 * Unity UI pointer clicks.
 */
using DRARITEC.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TapSound : MonoBehaviour, DRARITEC.Cubes.InputControl.IClickHandler, IPointerClickHandler
{
	[SerializeField] private Sound _sound = Sound.SND_button_push;

	public void OnClick()
	{
		_sound.Play();
	}

	public void Click()
	{
		_sound.Play();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		_sound.Play();
	}
}
