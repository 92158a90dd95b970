/*
 * Drives a cloud through an endless chain of constant-speed tweens across the playground.
 * OnStartMovement kills any running tween and places the cloud at the drop point's x and z, at the
 * height of the playground's top-center cell. It then tweens the cloud to a distant waypoint. Each
 * completed tween picks the next waypoint from where the cloud stands. OnEndMovement does nothing,
 * so the chain runs until the next start kills it.
 */
using DG.Tweening;
using DRARITEC.Cubes.Game;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Cubes.Environment.Effects
{
#pragma warning disable 649
    public class CloudMovementBehavior : SceneObject, IMovementBevavior
    {
        [Dependency]
        public GroundBorderManager GroundBorderManager { get; private set; }

        [SerializeField]
        private float _velocity = 0.4f;

        /// <summary>
        /// World speed follows the object's size: with _velocity 0.4 and lossyScale.x 2, the cloud
        /// moves at 0.8.
        /// </summary>
        private float Velocity => _velocity * transform.lossyScale.x;

        private Tweener _movementBehavior;

        private void InitMovementBehavior(Vector3 ufoDropPosition)
        {
            Vector3 startPosition = InitStartPosition(ufoDropPosition);

            Vector3 endPosition = GenerateRandomWayPointInOppositePlaygroundSide(startPosition);
            transform.position = startPosition;

            MoveRecursevlyToRandomPosition(endPosition);
        }

        private Vector3 InitStartPosition(Vector3 ufoDropPosition)
        {
            var topCenterCellPosition = GroundBorderManager.GetPlaygroundTopCenterCellPosition();
            var startPosition = new Vector3(ufoDropPosition.x, topCenterCellPosition.y, ufoDropPosition.z);

            return startPosition;
        }

        public void OnStartMovement(Vector3 startPosition)
        {
            Vector3 point = startPosition;

            if (_movementBehavior != null)
            {
                _movementBehavior.Kill(false);
            }

            InitMovementBehavior(point);
        }

        public void OnEndMovement()
        {

        }

        /// <summary>
        /// SetSpeedBased turns the DOMove time argument into a speed. OnComplete chains the next
        /// leg and keeps only the newest tween in _movementBehavior, so OnStartMovement can kill
        /// it.
        /// </summary>
        private void MoveRecursevlyToRandomPosition(Vector3 endWayPoint)
        {
            _movementBehavior = transform
                .DOMove(endWayPoint, Velocity)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .OnComplete(
                    () =>
                        MoveRecursevlyToRandomPosition(
                            GenerateRandomWayPointInOppositePlaygroundSide(transform.position)));
        }

        /// <summary>
        /// Offsets the current point by one full playground side along the direction from the
        /// top-center to that point. It adds a random slide of up to half a side along the
        /// horizontal perpendicular. For example, with half side 5 and direction (1,0,0), the step
        /// is (10,0,0) plus r*(0,0,-1).
        /// </summary>
        private Vector3 GenerateRandomWayPointInOppositePlaygroundSide(Vector3 currentWayPoint)
        {
            var playgroundCenterPoint = GroundBorderManager.GetPlaygroundTopCenterCellPosition();
            var halfPlaygroundSide = GroundBorderManager.GetPlaygroundSize() / 2;

            // Обратное направление
            var oppositeDirection = (currentWayPoint - playgroundCenterPoint).normalized;

            // Перпендикуляр к краю плейграунда
            var perpendicularDirection = new Vector3(oppositeDirection.z, 0, -oppositeDirection.x);

            var randomSlideIndex = Random.Range(-halfPlaygroundSide, halfPlaygroundSide);

            // Новая точка
            var nextWayPoint = oppositeDirection * 2 * halfPlaygroundSide + randomSlideIndex * perpendicularDirection;

            return currentWayPoint + nextWayPoint;
        }

        private Vector3 GenerateRandomDirection()
        {
            var random1 = Random.Range(-1.0f, 1.0f);
            var random2 = Random.Range(-1.0f, 1.0f);

            Vector3 direction = new Vector3(random1, 0, random2);
            direction = direction.normalized;

            return direction;
        }
    }
#pragma warning restore 649
}
