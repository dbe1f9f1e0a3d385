/*
 * Animates the cue stroke after aiming ends. The constructor turns the cue's distance from the cue
 * ball into shot force. Each physics step then slides the cue along its local axis until it is
 * within 9.25 units of the ball. At that point it hides the aiming visuals, fires the cue ball and
 * switches the controller to WaitingForNextTurnState.
 */
using UnityEngine;

namespace GameStates
{
	public class StrikeState : AbstractGameObjectState
	{
		PoolGameController gameController;

		GameObject cueBall;
		GameObject cueBall2;
		LineRenderer Line;
		LineRenderer Line2;
		LineRenderer Line3;
		LineRenderer insideLine;
		LineRenderer insideLine2;
		LineRenderer insideLine3;
		float force;
		/// <summary>
		/// Cue travel speed per second, scaled by fixedDeltaTime in each step.
		/// </summary>
		float speed = 30;

		public StrikeState (MonoBehaviour parent)
			: base (parent)
		{
			Global.Strike = false;

			gameController = (PoolGameController)parent;
			cueBall = gameController.cueBall;
			Line = gameController.Line;
			cueBall2 = gameController.cueBall2;
			Line2 = gameController.Line2;
			Line3 = gameController.Line3;
			insideLine = gameController.insideLine;
			insideLine2 = gameController.insideLine2;
			insideLine3 = gameController.insideLine3;
			// Example: a distance of 14 gives (14-9.25)/4.75 = 1.0, so force equals Global.Force.
			// A distance of 11.625 gives 0.5.
			float pullBack = (Vector3.Distance (PoolGameController.GameInstance.cue.transform.position, cueBall.transform.position) - 9.25f) / 4.75f;

			force = Global.Force * pullBack;
		}


		public override void FixedUpdate ()
		{
			#region 击球动画停止
			float dis = Vector3.Distance (PoolGameController.GameInstance.cue.transform.position, cueBall.transform.position);
			// This is the same contact distance subtracted when computing pullBack.
			if (dis < 9.25f) {
				// On contact, the cue, all six aim lines and the cueBall2 marker are hidden, and
				// Cushing is cleared on every red ball.
				cueBall.GetComponent<CueBallScript> ().sidenable = true;
				PoolGameController.GameInstance.cue.GetComponent<Renderer> ().enabled = false;
				Line.GetComponent<Renderer> ().enabled = false;
				Line2.GetComponent<Renderer> ().enabled = false;
				Line3.GetComponent<Renderer> ().enabled = false;
				insideLine.GetComponent<Renderer> ().enabled = false;
				insideLine2.GetComponent<Renderer> ().enabled = false;
				insideLine3.GetComponent<Renderer> ().enabled = false;
				cueBall2.SetActive (false);
				for (int j = 0; j < gameController.redBalls.transform.childCount; ++j) {
					SnookerBallController ball = gameController.redBalls.transform.GetChild (j).GetComponent<SnookerBallController> ();
					ball.Cushing = false;
				}
				PoolGameController.GameInstance.cue.transform.Translate (Vector3.down * speed * Time.fixedDeltaTime);
				if (Global.Mode == GameMode.teach) {
					gameController.HideTeachAnim ();
					// Teaching mode ignores the pull-back and always uses a fixed 2850 multiplier.
					// In both modes the third argument is the cue ball's distance to cueBall2.
					cueBall.GetComponent<CueBallScript> ().Shot (gameController.strikeDirection * 2850, sideBtnScript.sideValue, Vector3.Distance (cueBall.transform.localPosition, cueBall2.transform.localPosition));
					Global.Strike = false;
				} else {
					cueBall.GetComponent<CueBallScript> ().Shot (gameController.strikeDirection * force, sideBtnScript.sideValue, Vector3.Distance (cueBall.transform.localPosition, cueBall2.transform.localPosition));
				}
				// The free-hit status is reset and the shot counted before the state changes.
				gameController.CurrentPlayer.resetCueBall = BasePlayer.FreeHitting.NULL;
				gameController.CurrentPlayer.Shot++;
				gameController.currentState = new WaitingForNextTurnState (gameController);
				if (gameController.collideBall) { 
					cueBall.GetComponent<CueBallScript> ().CollisionAdjusting ();
				}

				PoolGameController.GameInstance.VSEndStrike ();
			} else {
				// Until contact, the cue moves the opposite way each step and the VS opponent is
				// sent the cue's transition.
				PoolGameController.GameInstance.cue.transform.Translate (Vector3.down * speed * -1 * Time.fixedDeltaTime);
				PoolGameController.GameInstance.VSCueTransition ();
			}
			#endregion
		}
	}
}
