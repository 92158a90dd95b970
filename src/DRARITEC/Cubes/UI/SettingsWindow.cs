/*
 * The settings window, opened from the menu once the parental gate is passed. Its mirror button flips
 * the HUD left to right (GameHud keeps the choice in PlayerPrefs); its restore button has
 * InappController restore what was bought before.
 */
using DRARITEC.Cubes.Purchases;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    public class SettingsWindow : Window
    {
        [SerializeField]
        private Button _buttonMirror;

        [Dependency]
        public InappController InappController { get; private set; }

        public override void Start()
        {
            base.Start();
            _buttonMirror.onClick.AddListener(() =>
            {
                var hud = (GameHud)UiController.GetWindow(typeof(GameHud));
                hud.RevertX(!hud.IsGameHudReverted);
            });
        }

        public void Restore()
        {
            InappController.Restore();
        }
    }
}
