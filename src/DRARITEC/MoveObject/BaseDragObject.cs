/*
 * Base for draggable scene objects. Element data and category are looked up lazily from
 * GlobalConfig by the prefab id given to SetId, and they set the random ground scale, the drop
 * sound and the element type. Drag, drop, tap and mood requests go to a BaseAnimationsController
 * among its children and to an optional shadow controller. Static events announce drag start,
 * drop, craft and destruction to listeners such as InGameActivityDetector. A day/night
 * subscription puts the object to sleep at night.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using DG.Tweening.Core;
using DRARITEC.Audio;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Environment.Effects;
using DRARITEC.Cubes.InputControl;
using DRARITEC.Cubes.Marker;
using DRARITEC.UI.Panel;
using System;
using System.Linq;
using Assets.Scripts.Entity;
using UniRx;
using UnityDI;
using UnityEngine;

namespace DRARITEC.MoveObject
{
    public class BaseDragObject : CellObject, IClickHandler
    {
        /// <summary>
        /// Range of the random yaw, in degrees, used by RandomRotate: minimum in x, maximum in y.
        /// </summary>
        [SerializeField, Header("Мин/макс угол")]
        private Vector2 Orientation = new Vector2(130f, 270f);

        [Header("Ссылка на Transform который будет вращаться")]
        public Transform Graph;

        /// <summary>
        /// Stays 1 until Start, so before then GroundScale equals the plain local scale.
        /// </summary>
        private float _groundScaleFactor = 1f;
        private string _prefabId;

        /// <summary>
        /// Static, so shared by every instance; each handler receives the object that raised it.
        /// </summary>
        public static event Action<BaseDragObject> OnDestroyDragObject;

        public static event Action<BaseDragObject> OnDropDragObject;

        public static event Action<BaseDragObject> OnCraftDragObject;

        public static event Action<BaseDragObject> OnStartDrag;

        public Vector2 orientation => Orientation;

        private DragElementData _data;
        /// <summary>
        /// Cached on first read, so SetId must run before Start or any other read; a later SetId
        /// does not refresh it.
        /// </summary>
        public DragElementData Data => _data ?? (_data = GlobalConfig.GetDragElementDataByPrefabName(_prefabId));

        private CategoryData _categoryData;
        public CategoryData CategoryData => _categoryData ?? (_categoryData = GlobalConfig.GetCategoryByDragData(Data));

        public ElementTypes ElementType => CategoryData.Type;

        public string Id => _prefabId;

        public MarkerTargetSize GetSize => Data.TargetSize;

        private Collider _colider;
        protected BaseAnimationsController _animationController;
        private DragObjectsShadowController _dragObjectsShadowController;

        [Dependency]
        public GlobalConfig GlobalConfig { get; private set; }

        [Dependency]
        public ConfigSounds ConfigSounds { get; private set; }

        [Dependency]
        public IDayNightSwitcher DayNightSwitcher { get; private set; }

        /// <summary>
        /// Local scale times the ground factor; Start writes it back into localScale once.
        /// </summary>
        public Vector3 GroundScale
        {
            get { return transform.localScale * _groundScaleFactor; }
        }

        public bool IsSleeping => _animationController != null && _animationController.IsSleeping;
        public bool IsSad => _animationController != null && _animationController.IsSad;

        public override void Awake()
        {
            base.Awake();
            _animationController = GetComponentInChildren<BaseAnimationsController>();
            _dragObjectsShadowController = GetComponent<DragObjectsShadowController>();

            if (DayNightSwitcher != null)
            {
                // AddTo ties the subscription to this component, so it is disposed when the object
                // is destroyed.
                DayNightSwitcher.SubjectIsDay.Subscribe(OnDayNightChanged).AddTo(this);
            }
        }

        private void Start()
        {
            _groundScaleFactor = CalculateScaleFactor(Data.GroundScaleRange);
            // The factor multiplies the existing scale: a prefab at 2 with a factor of 0.9 ends at
            // 1.8.
            transform.localScale = GroundScale;
        }

        private float CalculateScaleFactor(Vector2 groundScaleRange)
        {
            float min = groundScaleRange.x;
            float max = groundScaleRange.y;

            // Float Random.Range includes both ends, so a range of (0.8, 1.2) gives any factor
            // from 0.8 to 1.2, and equal ends give exactly that value.
            float scaleFactor = UnityEngine.Random.Range(min, max);
            return scaleFactor;
        }

        public virtual void OnStartScene()
        {
            if (this is TerrainEntity)
            {
                return;
            }

            // Looks again in case the child controller was not present when Awake ran.
            if (_animationController == null)
            {
                _animationController = GetComponentInChildren<BaseAnimationsController>();
            }

            if (_animationController == null)
            {
                Debug.LogFormat("Object {0} BaseAnimationsController not found", this.name);
                return;
            }

            _animationController.SetRandomIdleValue();
        }

        public virtual void PlayCraftEffect(bool negative)
        {
        }

        public virtual void OnCraftObject()
        {
            if (OnCraftDragObject != null)
            {
                OnCraftDragObject(this);
            }
        }

        public virtual void OnDropObject()
        {
            // The statistics call happens only while something listens to OnDropDragObject; the
            // drop sound plays either way.
            if (OnDropDragObject != null)
            {
                Statistics.StatisticInfoAdapt.InfoForStatisticsFromDragObject(this);
                OnDropDragObject(this);
            }

            PlaySoundOnDrop();
        }

        public virtual void StartDrag()
        {
            if (OnStartDrag != null)
            {
                OnStartDrag(this);
            }

            if (_animationController != null)
            {
                // Clears Sleep before raising Drag, so picking up a sleeping object wakes it.
                _animationController.SetAnimationSleep(false);
                _animationController.StartDragAnimation();
            }

            if (_dragObjectsShadowController != null)
            {
                // The shadow stays hidden while dragging; CompleteDrag turns it back on.
                _dragObjectsShadowController.ShadowsEnabled = false;
            }
        }

        public bool ContainsSurface(SurfaceType surface)
        {
            // Reads the config entry directly on each call instead of using the cached Data.
            return GlobalConfig.GetDragElementDataByPrefabName(_prefabId).SurfaceTypes.Contains(surface);
        }

        public void SetId(string prefabId)
        {
            _prefabId = prefabId;
            // A new id also gets a new, instant random yaw.
            RandomRotate();
        }

        public void SetColliderEnabled(bool enabled)
        {
            if (_colider == null)
            {
                _colider = GetComponent<Collider>();
            }

            _colider.enabled = enabled;
        }

        public void DropObject()
        {
            if (_animationController != null)
                _animationController.DropAnimation();
        }

        public virtual void CompleteDrag()
        {
            SetColliderEnabled(true);

            if (_dragObjectsShadowController != null)
            {
                _dragObjectsShadowController.ShadowsEnabled = true;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (OnDestroyDragObject != null)
            {
                OnDestroyDragObject(this);
            }
            if (MasterAudio.SafeInstance)
            {
                MasterAudio.StopAllSoundsOfTransform(transform);
            }
        }

        public void RandomRotate(float duration = 0f)
        {
            if (Graph == null)
                return;
            var angle = new Vector3(0f, UnityEngine.Random.Range(this.Orientation.x, this.Orientation.y), 0f);
            // A duration of 0 or less snaps the yaw; a positive one tweens the Euler angles with
            // DOTween over that many seconds.
            if (duration <= 0f)
                Graph.localEulerAngles = angle;
            else
                DOTween.To(() => Graph.localEulerAngles, v3 => Graph.localEulerAngles = v3, angle, duration);
        }

        public void SetSleep(bool sleep)
        {
            // Unity's bool check also treats a destroyed controller as missing.
            if (_animationController)
            {
                _animationController.SetAnimationSleep(sleep);
            }
        }

        public void BecomeSad()
        {
            if (_animationController)
            {
                _animationController.SetAnimationSad();
            }
        }

        public void BecomeHappy()
        {
            if (_animationController)
            {
                _animationController.SetAnimationHappy();
            }
        }

        private void PlaySoundOnDrop()
        {
            // A per-element OnDrop sound takes priority; otherwise cubes use the cube drop sound
            // and every other type uses the generic one.
            SoundSetting setting =
                Data.SoundSettings.FirstOrDefault(ss => ss.SoundEvent == SoundEvents.OnDrop);

            if (setting != null)
            {
                setting.Sound.Play();
            }
            else
            {
                Sound sound = ElementType == ElementTypes.Cubes ? ConfigSounds.OnDropCube : ConfigSounds.OnDropObject;
                sound.Play();
            }
        }

        public virtual void Click()
        {
            if (_animationController)
            {
                // A tap wakes the object before the Tap trigger; the tap sound plays even without
                // an animation controller.
                _animationController.SetAnimationSleep(false);
                _animationController.TapAnimation();
            }

            PlayTapSoundEffect();
        }

        private void PlayTapSoundEffect()
        {
            ConfigSounds.OnTap.Play();
        }

        private void OnDayNightChanged(bool isDay)
        {
            // Sleeps when it turns night and wakes when it turns day.
            SetSleep(!isDay);
        }
    }
}
