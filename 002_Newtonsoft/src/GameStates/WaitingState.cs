/*
 * Idle state used while no strike is awaited. The constructor clears the strike, pocketed-ball
 * count and sleep-check flags, caches the controller's ball and line references, and hides the
 * control bar and target-ball marker. Its FixedUpdate is empty, so the state adds no per-step
 * logic.
 */
using UnityEngine;
using GameStates;

namespace  GameStates
{

	public class WaitingState : AbstractGameObjectState
	{
		private PoolGameController gameController;
		private GameObject cueBall;
		private GameObject cueBall2;
		private LineRenderer Line;
		private LineRenderer Line2;
		private LineRenderer Line3;
		private LineRenderer insideLine;
		private LineRenderer insideLine2;
		private LineRenderer insideLine3;
		
		public WaitingState(MonoBehaviour parent)
			: base(parent)
		{
			Global.Strike = false;
			Global.pocketedBallCount = 0;
			Global.CheckSleep = false;
			gameController = (PoolGameController)parent;
			cueBall = gameController.cueBall;
			cueBall2 = gameController.cueBall2;
			Line = gameController.Line;
			Line2 = gameController.Line2;
			Line3 = gameController.Line3;
			insideLine = gameController.insideLine;
			insideLine2 = gameController.insideLine2;
			insideLine3 = gameController.insideLine3;
			gameController.ControlBarVisable(false);
			gameController.HideTargetBall();
		}
		
		public override void FixedUpdate()
		{
		}
		
		
	}
}
