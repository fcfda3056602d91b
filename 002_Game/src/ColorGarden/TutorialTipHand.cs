/*
 * Tutorial hand pointer that SetTipOn places, rotates and animates. It hides itself when the
 * player starts panning or presses a block, whichever comes first.
 */
using Assets.Scripts;
using Game.BELBEREL_Engine.Scripts.Common;
using System;
using System.Collections;
using UnityEngine;

namespace ColorGarden
{
	public class TutorialTipHand: MonoBehaviour
	{
		public enum HandTipType
		{
			Point,
			Swipe,
		}

		[SerializeField] private Animator _animator;

		private Coroutine _panningRoutineCheck;

		private void Start()
		{
			SetTipActive(false);
		}

		public void SetTipActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void SetTipOn(Vector3 pos,float angles, Vector3 offset, HandTipType type = HandTipType.Point)
		{
			SetTipActive(true);

			transform.rotation = Quaternion.identity;
			// Rotation is reset first, so angles is an absolute z angle in degrees rather than
			// being added to the previous tip's rotation.
			transform.Rotate(0, 0, angles, Space.Self);
			(transform as RectTransform).position = pos + offset;
			_animator.SetTrigger(type.ToString());

			// A watcher left from an earlier tip is stopped, so only one coroutine polls
			// Panner.IsPanning each frame.
			if (_panningRoutineCheck != null)
			{
				StopCoroutine(_panningRoutineCheck);
				_panningRoutineCheck = null;
			}
			_panningRoutineCheck = StartCoroutine(CheckPanningRoutine(() =>
			{
				SetTipActive(false);
			}));

			// BlockManager drops all BlockPointerDown subscribers whenever it resets its blocks,
			// so this subscription lasts at most until the next rebuild.
			BlockManager.instance.BlockPointerDown += OnBlockClicked;
		}

		private void OnBlockClicked(DraggbleObject unused)
		{
			BlockManager.instance.BlockPointerDown -= OnBlockClicked;
			SetTipActive(false);

			if (_panningRoutineCheck != null)
			{
				StopCoroutine(_panningRoutineCheck);
				_panningRoutineCheck = null;
			}
		}

		private IEnumerator CheckPanningRoutine(Action onIsPanning)
		{
			while (!Panner.IsPanning)
			{
				yield return null;
			}
			onIsPanning();
		}
	}
}
