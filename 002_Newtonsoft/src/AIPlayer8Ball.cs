/*
 * Chooses and plays an AI shot in 8-ball. findBallAndPocket scores every pairing of a legal ball,
 * as decided by canUseBall, with an AI target pocket. It discards shots whose cue path or
 * ball-to-pocket path crosses another ball and keeps the best remaining one. aimAt then runs as a
 * coroutine that aims, switches the shared PoolGameController into striking, applies the force and
 * hands over to the next turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameStates;

public class AIPlayer8Ball : AIPlayer
{		
	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		base.Update ();
	}

	public void findBallAndPocket ()
	{
		SnookerBallController target = null;
		Vector3 hitPoint = Vector3.zero;
		// Best score so far. A shot must beat it, so it starts at 0 and stays 0 when no shot
		// qualifies.
		float AIScore = 0;
		
		float strength = 4000f; 
		
		string _PName = string.Empty;
		
        SnookerBallController[] balls = redBalls.GetComponentsInChildren<SnookerBallController>();
		for (int i = 0; i < balls.Length; i++) {
			SnookerBallController ball = balls [i];
			
			//还未进袋并且本方应击打此球 
			bool active = canUseBall (balls [i]);
			if (balls [i] && active) {
				foreach (GameObject pocket in PoolGameController.GameInstance.AITriggerTarget) {

					Vector2 cueBallPosition = 
						PoolGameController.GameInstance.cueBall.transform.position.IgnoreYAxis ();
					Vector2 ballPosition = ball.transform.position.IgnoreYAxis ();
					Vector2 pocketPosition = pocket.transform.position.IgnoreYAxis ();
					
					float angle = Vector2.Angle (ballPosition - cueBallPosition, pocketPosition - ballPosition);
					float distanceBetweenPocketToBall = Vector2.Distance (pocketPosition, ballPosition);
					
					float distanceBetweenCueBallToBall = Vector2.Distance (cueBallPosition, ballPosition);
					
					// Each factor falls linearly past a free range. Example: a cue distance of 10
					// gives 3.6 - 4*0.1 = 3.2, a pocket distance of 5 gives 6 - 2*0.15 = 5.7, and
					// an angle of 20 gives 6 - 8*0.2 = 4.4, so with AIDifficulty 1 the score is
					// (3.2 + 5.7) * 4.4 = 39.16.
					float distanceBetweenCueBallToBallFactor = 
						3.6f - Mathf.Max ((distanceBetweenCueBallToBall - 6f), 0) * 0.1f;
					
					float distanceBetweenPocketToBallFactor = 
                        6.0f - Mathf.Max((distanceBetweenPocketToBall - 3f) , 0) * 0.15f;

                    float diffAngleFactor = 6.0f - Mathf.Max(Mathf.Abs(angle) - 12, 0) * 0.2f;

					float AIScore_tmp = 
                        pocket.GetComponent<TriggerController>().AIDifficulty *
                            (distanceBetweenCueBallToBallFactor + distanceBetweenPocketToBallFactor) *
                            diffAngleFactor;
					
					if (AIScore_tmp > AIScore) {
						bool cancel = false;
						//计算入射点
						//首先解出瞄准点
						
						Vector2 direction = 
							(ballPosition - pocketPosition).normalized * PoolGameController.Diameter;
						Vector2 targetPoint = 
							ballPosition + direction;
						
						GameObject cueBall = PoolGameController.GameInstance.cueBall;
						
						Vector2 cueBallP = cueBall.transform.position.IgnoreYAxis ();
						float cueToTargetDistance = Vector2.Distance (cueBallP, targetPoint);
						// 计算白球与目标点的之间的距离
						
						SphereCollider[] componentsInChildren = redBalls.GetComponentsInChildren< SphereCollider>();

						// A shot is blocked if the cue-to-target line meets the Diameter-radius
						// circle of another collider ahead of the cue ball (angle under 90) and
						// nearer than the target.
						for (int count = 0; count < componentsInChildren.Length; count++) {
							SphereCollider sphereCollider = componentsInChildren [count];
							// Colliders are told apart from the object ball by name.
							if (sphereCollider.name != ball.name) {
								float k1, c1;
								MathHelper.LinearEquation (cueBallP, targetPoint, out k1, out c1);
								// 计算白球与目标点的直线函数
								
								List<Vector2> hits = MathHelper.GetPointOfIntersection (k1, c1, sphereCollider.transform.position, PoolGameController.Diameter);
								//计算与第count小球碰撞的点
								
								if (hits != null && hits.Count > 0) {									
									for (int pc = 0; pc < hits.Count; pc++) {
										if (Vector2.Angle (targetPoint - cueBallP, hits [pc] - cueBallP) < 90.0f) {
											float hitDistance = Vector2.Distance (hits [pc], cueBallP);
											if (hitDistance < cueToTargetDistance) {
												cancel = true;
												break;
											}
										}
									}	
									if (cancel == true)
										break;
								}
							}
						}
						
						if (cancel == false) {
							
							// Second check, along the object ball's path: any crossing ahead of
							// the ball cancels the shot, with no distance limit, so a ball beyond
							// the pocket on that line also blocks.
							for (int count = 0; count < componentsInChildren.Length; count++) {
								SphereCollider sphereCollider = componentsInChildren [count];
								if (sphereCollider.name != ball.name) {
									float k2, c2;
									MathHelper.LinearEquation (ballPosition, pocket.transform.position.IgnoreYAxis (), out k2, out c2);
									// 计算小球与袋口的直线函数
									
									List<Vector2> hits = MathHelper.GetPointOfIntersection (k2, c2, sphereCollider.transform.position, PoolGameController.Diameter);
									//计算与第count小球碰撞的点
									
									if (hits != null && hits.Count > 0) {									
										for (int pc = 0; pc < hits.Count; pc++) {
                                            if (Vector2.Angle(pocket.transform.position.IgnoreYAxis() - ballPosition, hits[pc] - ballPosition) < 90.0f) {
												cancel = true;
												break;
											}
										}	
										if (cancel == true)
											break;
									}
								}
							}
						}
						
						if (!cancel) {
							// The 2D y goes back into world z; the height is set later in aimAt.
							hitPoint = new Vector3 (targetPoint.x, 0, targetPoint.y);
							target = ball;
							AIScore = AIScore_tmp;
							_PName = pocket.name;
							// Power grows with both distances, the pocket leg divided by the
							// cosine of the cut angle, and is capped at 8000. Example: distances
							// 10 and 5 at angle 0 give (10 + 5) * 150 + 1000 = 3250.
							strength = Mathf.Min (((distanceBetweenCueBallToBall + distanceBetweenPocketToBall / Mathf.Cos (angle / 180.0f * Mathf.PI)) * 150 + 1000), 8000);	
						}
					}
				}
			}
		}
		
		// Nothing is played when no shot passed every check.
		if (AIScore != 0) {
			StartCoroutine (aimAt (hitPoint, strength));
		}
	}
	
	public IEnumerator aimAt (Vector3 target, float strength)
	{
		yield return new WaitForSeconds (0.5f);
		//开始瞄准
		
		target.y = 
			PoolGameController.GameInstance.cueBall.transform.position.y;
		
		PoolGameController.GameInstance.Aim (
			(target - PoolGameController.GameInstance.cueBall.transform.position).normalized, 
			0);
		
		PoolGameController.GameInstance.cross = true;
		
        yield return new WaitForSeconds(2);
        //开始击球
		
		PoolGameController.GameInstance.currentState = new StrikingState (PoolGameController.GameInstance);

        yield return new WaitForSeconds(2);
        //打击动画
		
		PoolGameController.GameInstance.cueBall.GetComponent<Rigidbody> ().AddForce (PoolGameController.GameInstance.strikeDirection * strength);
		PoolGameController.GameInstance.cue.GetComponent<Renderer> ().enabled = false;
		PoolGameController.GameInstance.Line.enabled = false;
		PoolGameController.GameInstance.Line2.enabled = false;
		PoolGameController.GameInstance.insideLine.enabled = false;
		PoolGameController.GameInstance.insideLine2.enabled = false;
		PoolGameController.GameInstance.cueBall2.SetActive (false);
		
		PoolGameController.GameInstance.cue.transform.Translate (Vector3.down * 30 * Time.fixedDeltaTime);
		
		//等待下一个回合
		yield return new WaitForFixedUpdate ();
		// Waits one physics step after the force before handing over to the next turn.
		PoolGameController.GameInstance.currentState = new WaitingForNextTurnState (PoolGameController.GameInstance);
	}

	public override bool canUseBall (SnookerBallController ball)
	{
		// For any group value not handled below, result keeps this initial false.
		bool result = TargetBall == Target.Choosing;

		switch (TargetBall) {
		case Target.Choosing:
			// While groups are undecided, any ball but the black may be played.
			result = ball.ballType != SnookerBallController.BallType.BLACK;
			break;

		case Target.SOLID:
			// Once Points reaches 7, only the black is legal.
			if (Points < 7)
			{
				result = ball.ballType == SnookerBallController.BallType.SOLID;
			}
			else
			{
				result = ball.ballType == SnookerBallController.BallType.BLACK;
			}
			break;

		case Target.STRIPE:
			if (Points < 7)
			{
				result = ball.ballType == SnookerBallController.BallType.STRIPE;
			}
			else
			{
				result = ball.ballType == SnookerBallController.BallType.BLACK;
			}
			break;
		}
		return result;
	}
}
