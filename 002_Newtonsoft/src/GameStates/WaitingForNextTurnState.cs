using UnityEngine;

namespace GameStates
{
    /// <summary>
    /// Follows a strike: the shot timer stops, and once every ball on the table sleeps the controller
    /// ends the turn (a shot that touched no ball is a foul) and the next strike is awaited (unless that ended the game).
    /// </summary>
    public class WaitingForNextTurnState : AbstractGameObjectState
    {
        private PoolGameController gameController;

        public WaitingForNextTurnState(MonoBehaviour parent)
            : base(parent)
        {
            gameController = (PoolGameController)parent;
            gameController.CurrentPlayer.EndStroke();
            Global.CheckSleep = true;
        }

        public override void FixedUpdate()
        {
            if (!Global.CheckSleep || !gameController.cueBall.GetComponent<Rigidbody>().IsSleeping())
            {
                return;
            }
            foreach (Rigidbody ball in gameController.redBalls.GetComponentsInChildren<Rigidbody>())
            {
                if (!ball.IsSleeping())
                {
                    return;
                }
            }
            Global.CheckSleep = false;
            if (gameController.cueBall.GetComponent<CueBallScript>().FirstCollisionType == SnookerBallController.BallType.WHITE)
            {
                gameController.NoBallTouched();
            }
            gameController.NextPlayer();
            if (gameController.currentState == this)
            {
                // The cue waits behind the cue ball where it came to rest, along the last aim.
                gameController.cue.GetComponent<cueScript>().VSAimAt(gameController.strikeDirection, 0f);
                gameController.currentState = new WaitingForStrikeState(gameController);
            }
        }
    }
}
