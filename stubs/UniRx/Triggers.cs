// Stand-in for UniRx (UniRx.Triggers): the state-machine, drag and destroy triggers the game uses.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    /// <summary>Put on an animator state; pushes each entry into the state.</summary>
    public class ObservableStateMachineTrigger : StateMachineBehaviour
    {
        public class OnStateInfo
        {
            public OnStateInfo(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
            {
                Animator = animator;
                StateInfo = stateInfo;
                LayerIndex = layerIndex;
            }

            public Animator Animator { get; private set; }
            public AnimatorStateInfo StateInfo { get; private set; }
            public int LayerIndex { get; private set; }
        }

        [NonSerialized]
        private Subject<OnStateInfo> _onStateEnter;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (_onStateEnter != null)
            {
                _onStateEnter.OnNext(new OnStateInfo(animator, stateInfo, layerIndex));
            }
        }

        public IObservable<OnStateInfo> OnStateEnterAsObservable()
        {
            return _onStateEnter ?? (_onStateEnter = new Subject<OnStateInfo>());
        }
    }

    /// <summary>Added on demand to a GameObject; the event system gives it the drag begin and end.</summary>
    public class ObservableDragTrigger : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        [NonSerialized]
        private Subject<PointerEventData> _onBeginDrag;

        [NonSerialized]
        private Subject<PointerEventData> _onEndDrag;

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (_onBeginDrag != null)
            {
                _onBeginDrag.OnNext(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (_onEndDrag != null)
            {
                _onEndDrag.OnNext(eventData);
            }
        }

        public IObservable<PointerEventData> OnBeginDragAsObservable()
        {
            return _onBeginDrag ?? (_onBeginDrag = new Subject<PointerEventData>());
        }

        public IObservable<PointerEventData> OnEndDragAsObservable()
        {
            return _onEndDrag ?? (_onEndDrag = new Subject<PointerEventData>());
        }
    }

    /// <summary>Added by AddTo: disposes what was bound to its GameObject when that is destroyed.</summary>
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        // Called on destruction whether or not the object ever woke (OnDestroy needs Awake).
        protected internal override void OnComponentDestroyed()
        {
            FrameLoop.Release(gameObject);
        }
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<PointerEventData> OnBeginDragAsObservable(this Component component)
        {
            return DragTrigger(component).OnBeginDragAsObservable();
        }

        public static IObservable<PointerEventData> OnEndDragAsObservable(this Component component)
        {
            return DragTrigger(component).OnEndDragAsObservable();
        }

        private static ObservableDragTrigger DragTrigger(Component component)
        {
            var trigger = component.GetComponent<ObservableDragTrigger>();
            return trigger != null ? trigger : component.gameObject.AddComponent<ObservableDragTrigger>();
        }
    }
}
