/*
 * Runs the AR game session. On Start it freezes camera movement, opens the AR window, hides the
 * board and ties the focus marker's state to the window's start button. Until a plane is active,
 * Update keeps asking the plane manager to refresh its focus. When the player starts, the board is
 * parented to the chosen plane, offset, rotated and shown, and then the level, HUD and missions
 * are loaded.
 */
using DRARITEC;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.Missions;
using DRARITEC.Cubes.UI;
using DRARITEC.Game;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace Assets.Scripts.Ar
{
    public class ArSceneManager : SceneObject
    {
        private const float Scale = 20f;

        private bool _ready;
        private ArWindow _arWindow;

        [SerializeField]
        private Vector3 _mainRotateAngle = new Vector3(0f, 0f, 0f);

        [Dependency]
        public IPlaneManager PlaneManager { get; set; }

        [Dependency]
        public UIController UIController { get; set; }

        [Dependency]
        public MainGroup MainGroup { get; set; }

        [Dependency]
        public ARFocusSquare FocusSquare { get; set; }

        [Dependency]
        public CameraGroup CameraGroup { get; set; }

        [Dependency]
        public LevelGenerateManager LevelGenerateManager { get; set; }

        [Dependency]
        public GroundBorderManager GroundBorderManager { get; set; }

        [Dependency]
        public MissionsController MissionsController { get; set; }

        public void Update()
        {
            // _ready stays false until Start has wired everything up, and once a plane is active
            // the search stops.
            if (!_ready || PlaneManager.ActivePlane != null)
                return;

            PlaneManager.UpdateFocus();
        }

        public void Start()
        {
            CameraGroup.EnableCameraMoving(false);
            _arWindow = (ArWindow)UIController.OpenWindow("ArWindow");
            _arWindow.OnPlayerStartAr += StartArGame;
            MainGroup.EnableContainer(false);
            _ready = true;
            FocusSquare.FocusChanged += OnFocusChanged;
        }

        private void OnFocusChanged(bool findPlane)
        {
            _arWindow.EnableStartButton(findPlane);
        }

        private void StartArGame()
        {
            PlaneManager.ActivatePlane();
            Transform mainTransform = MainGroup.transform;
            mainTransform.SetParent(PlaneManager.ActivePlane.transform);
            mainTransform.localPosition = Vector3.zero;
            // The offset is half the ground expanse divided by Scale and is applied on both x and
            // z; for example, an expanse of 40 gives 40 / 20 / 2 = 1 unit.
            float offset = GroundBorderManager.CurrentExpanseValue / Scale / 2f;
            mainTransform.localPosition = new Vector3(offset, 0f, offset);
            mainTransform.localEulerAngles = _mainRotateAngle;
            MainGroup.EnableContainer(true);
            LevelGenerateManager.CheckAndLoaded();
            UIController.OpenWindow("GameHud");
            MissionsController.Init();
        }

        private void OnDestroy()
        {
            _arWindow.OnPlayerStartAr -= StartArGame;
            FocusSquare.FocusChanged -= OnFocusChanged;
            if (_arWindow != null)
                UIController.CloseWindow(_arWindow);
        }
    }
}
