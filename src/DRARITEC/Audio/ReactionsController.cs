/*
 * Plays a sound reaction when the player drops a draggable object near awake cubes. The drop
 * handler filters out objects on cooldown and drops made while a reaction is still playing. It
 * then picks candidate cubes and branches: a dropped cube plays its own reaction sound, while
 * another object makes the nearest cube react with a temper-based sound and, if configured, a
 * bubble. _reactionIsPlaying and _cooldownIds are the shared state that throttle reactions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Environment;
using DRARITEC.Cubes.Game;
using DRARITEC.Generic.Extensions;
using DRARITEC.MoveObject;
using DRARITEC.UI.Panel;
using DRARITEC.Unity.Extensions;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Audio
{
	public class ReactionsController : SceneObject
	{
		/// <summary>
		/// Tolerance for treating cube distances as equal when choosing the nearest cube.
		/// </summary>
		private const float Error = 0.005f;

		[Dependency] public GameController GameController { get; private set; }
		[Dependency] public global::Cubes.prototype.DragController DragController { get; private set; }
		[Dependency] public ConfigReactions ConfigReactions { get; private set; }
		[Dependency] public FaceCameraController FaceCameraController { get; private set; }

		private bool _reactionIsPlaying;
		private List<string> _cooldownIds = new List<string>();

		private void Start()
		{
			DragController.OnDragObjectDropped += OnDragObjectDropped;
		}

		private void OnDragObjectDropped(BaseDragObject dragObject)
		{
			if (_cooldownIds.Contains(dragObject.Id))
			{
				return;
			}

			if (_reactionIsPlaying)
			{
				return;
			}

			// Candidates are other awake cubes placed on cells that have no bubble showing; the
			// cast relies on the Cubes element type.
			var reactionCubes = GameController.DragObjects
				.Where(d => d.ElementType == ElementTypes.Cubes &&
				            d != dragObject &&
				            d.HasCells &&
				            !d.IsSleeping &&
				            ((CubeEntity)d).Bubble == null)
				.ToArray();

			if (!reactionCubes.Any())
			{
				return;
			}

			// The cooldown starts before any sound is checked, so the object is throttled even if
			// nothing ends up playing.
			SetCooldownForId(dragObject.Id);

			if (dragObject.ElementType == ElementTypes.Cubes)
			{
				PlayReactionOnCube(dragObject, reactionCubes);
			}
			else
			{
				PlayReactionOnObject(dragObject, reactionCubes);
			}
		}

		private void PlayReactionOnCube(BaseDragObject dragObject, BaseDragObject[] reactionCubes)
		{
			if (reactionCubes.All(rc => rc.Id == dragObject.Id))
			{
				return;
			}

			// SingleOrDefault throws if more than one setting is registered for the cube-reaction
			// event.
			var soundSetting = dragObject.Data.SoundSettings.SingleOrDefault(ss => ss.SoundEvent == SoundEvents.OnCubeReaction);
			if (soundSetting != null)
			{
				_reactionIsPlaying = true;
				soundSetting.Sound.PlaySoundAndWaitUntilFinished(() =>
				{
					_reactionIsPlaying = false;
				});
			}
		}

		private void PlayReactionOnObject(BaseDragObject dragObject, BaseDragObject[] reactionCubes)
		{
			var elementType = dragObject.ElementType;
			var reactionCube = (CubeEntity)GetReactionCubeOnObject(dragObject, reactionCubes);

			var temper = reactionCube.Data.Temper;

			var sound = ConfigReactions.GetReactionSound(elementType, temper);

			// No configured sound for this element and temper means no reaction at all, and no
			// bubble.
			if (sound == Sound.None)
			{
				return;
			}

			var bubblePrefab = ConfigReactions.GetReactionBubblePrefab(temper);
			if (bubblePrefab == null)
			{
				_reactionIsPlaying = true;
				sound.PlaySoundAndWaitUntilFinished(() =>
				{
					_reactionIsPlaying = false;
				});
				return;
			}

			// If the sound is already playing, the bubble branch is skipped without touching
			// _reactionIsPlaying.
			if (sound.IsPlaying())
			{
				return;
			}

			var reactionBubble = Instantiate(bubblePrefab, reactionCube.transform.position, Quaternion.identity);
			reactionCube.Bubble = reactionBubble;

			FaceCameraController.AddObject(reactionBubble.transform);
			reactionCube.BecomeHappy();

			_reactionIsPlaying = true;
			sound.PlaySoundAndWaitUntilFinished(() =>
			{
				// The bubble lives exactly as long as the sound; it is destroyed in the completion
				// callback.
				Destroy(reactionBubble);
				_reactionIsPlaying = false;
			});
		}

		private BaseDragObject GetReactionCubeOnObject(BaseDragObject dragObject, BaseDragObject[] cubes)
		{
			// Distances ignore height. Cubes within 0.005 of the minimum count as tied and one is
			// picked at random, e.g. distances 1.000, 1.004, 2.0 give a random choice between the
			// first two.
			Vector3 positionDragObject = dragObject.transform.position.SetY(0);
			var distances = cubes.Select(c => Vector3.Distance(c.transform.position.SetY(0), positionDragObject)).ToArray();
			var minDistance = distances.Min();
			cubes = cubes
				.Where(c => Vector3.Distance(c.transform.position.SetY(0), positionDragObject) <= minDistance + Error)
				.ToArray();
			return cubes.RandomElement();
		}

		private void SetCooldownForId(string id)
		{
			// A zero or negative cooldown disables throttling entirely.
			if (ConfigReactions.ReactionCooldown <= 0)
			{
				return;
			}
			_cooldownIds.Add(id);

			Observable
				.Timer(TimeSpan.FromSeconds(ConfigReactions.ReactionCooldown))
				.DoOnCompleted(() =>
				{
					// The UniRx timer removes the id after the cooldown; the Contains check on
					// drop keeps the list free of duplicates.
					_cooldownIds.Remove(id);
				})
				.Subscribe();
		}
	}

	[Serializable]
	public class SoundSetting
	{
		/// <summary>
		/// Maps a sound event to the sound that object plays; a default of None means no sound.
		/// </summary>
		public SoundEvents SoundEvent;
		public Sound Sound = Sound.None;
	}
}
