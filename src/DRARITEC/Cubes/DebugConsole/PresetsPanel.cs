/*
 * Lists every mission part that carries a preset as a button, built from a prefab under a root
 * transform; clicking one opens that part through MissionsController. PresetPanelButton only
 * exposes the prefab's Button and Text for wiring.
 */
using System.Linq;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.DebugConsole
{

    public class PresetPanelButton : MonoBehaviour
    {
        [SerializeField]
        private Button _button;

        [SerializeField]
        private Text _text;


        public Button Button { get { return _button; } }

        
        public Text Text { get { return _text; } }
    }

    public class PresetsPanel : SceneObject
    {
        [SerializeField]
        private RectTransform _root;

        [SerializeField]
        private PresetPanelButton _prefabButton;

        [Dependency]
        public Config.ConfigMissions ConfigMissions { get; private set; }

        [Dependency]
        public Missions.MissionsController MissionsController { get; private set; }


        private void Start()
        {
            // Flattens the parts of all missions and keeps those with a non-null Preset, in config
            // order.
            var items = ConfigMissions.Missions.SelectMany(m => m.MissionParts).Where(mp => mp.Preset != null);

            foreach (var item in items)
            {
                var button = Instantiate(_prefabButton, _root);
                // Falls back to the Id when the part has no name.
                button.Text.text = string.IsNullOrEmpty(item.Name) ? item.Id : item.Name;

                // Each listener captures its own copy, binding it to that button's part.
                var imtLocal = item;
                button.Button.onClick.AddListener(() => { OnButtonMissionClick(imtLocal); });
            }
        }


        private void OnButtonMissionClick(Config.DataMissionPart missionPart)
        {
            MissionsController.OpenMissionPart(missionPart);
        }
    }
}
