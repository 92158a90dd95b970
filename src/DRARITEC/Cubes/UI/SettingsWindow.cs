/*
 * The settings window, opened from the menu once the parental gate is passed. Its mirror button flips
 * the HUD left to right (GameHud keeps the choice in PlayerPrefs).
 */
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    public class SettingsWindow : Window
    {
        [SerializeField]
        private Button _buttonMirror;

        public override void Start()
        {
            base.Start();
            _buttonMirror.onClick.AddListener(() =>
            {
                var hud = (GameHud)UiController.GetWindow(typeof(GameHud));
                hud.RevertX(!hud.IsGameHudReverted);
            });
        }
    }
}
