/*
 * Waits for the aim release. When Fire1 goes up, it installs a StrikeState, whose constructor
 * reads the cue's pull-back at that moment.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;


namespace GameStates
{
	public class StrikingState : AbstractGameObjectState
	{
		PoolGameController gameController;

		public StrikingState (MonoBehaviour parent) : base (parent)
		{
			gameController = (PoolGameController)parent;
		}

		public override void Update ()
		{
			if (Input.GetButtonUp ("Fire1") == true) {
				gameController.currentState = new StrikeState (gameController);
			}
		}
	}
}
