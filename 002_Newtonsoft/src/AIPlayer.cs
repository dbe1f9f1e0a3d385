using UnityEngine;

/// <summary>
/// Base computer player; this base version accepts every ball.
/// </summary>
public class AIPlayer : BasePlayer
{

	public GameObject redBalls;

	// Use this for initialization
	protected virtual void Start ()
	{
		redBalls = PoolGameController.GameInstance.redBalls;
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		base.Update ();
	}

	//return true, while ball is a blue ball
	public virtual bool canUseBall (SnookerBallController ball)
	{
		// Subclasses narrow this to the balls the player may legally aim at.
		return true;
	}
}
