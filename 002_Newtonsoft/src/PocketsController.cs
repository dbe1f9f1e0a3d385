/*
 * Handles balls reaching a pocket: a collision on this object identifies the ball by its
 * GameObject name, reports it to PoolGameController with the call for the current Global.Mode, and
 * plays a sound. Most pocketed balls are then parked by pocket(), which moves them under the
 * game's pocket object and lets physics settle them there; the cue ball is reset instead. Instance
 * is set in Awake for access from elsewhere.
 */
using System;

using UnityEngine;

public class PocketsController : MonoBehaviour
{
    public static PocketsController Instance;
    private Vector3 originalCueBallPosition;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        originalCueBallPosition = PoolGameController.GameInstance.cueBall.transform.position;
    }

    /// <summary>
    /// Counts the ball and reparents it to the pocket, keeping its local values. It then makes the
    /// ball dynamic with no velocity, a push along negative z, and a high-friction, non-bouncy
    /// material so it comes to rest instead of rolling off. Finally its local position is set to a
    /// fixed spot in the pocket.
    /// </summary>
    public void pocket(GameObject go)
    {
		Global.pocketedBallCount++;
        if (go.GetComponent<SnookerBallController>() != null)
        {
            go.GetComponent<SnookerBallController>().unload();
        }
		go.transform.SetParent(PoolGameController.GameInstance.pocket.transform, false);
		Rigidbody body = go.GetComponent<Rigidbody>();
		body.isKinematic = false;
		body.velocity = Vector2.zero;
		body.angularVelocity = Vector2.zero;
		body.AddForce(new Vector3(0, 0, -500));
		go.GetComponent<SphereCollider>().material = new PhysicMaterial() { dynamicFriction = 1, staticFriction = 1, bounciness = 0 };
		go.transform.localPosition = new Vector3(-0.265f, 5.788f, -0.426f);
		// In VS mode each parked ball is also reported by name.
		if (Global.Mode == GameMode.VS)
		{
			body.angularDrag = 1;
			PoolGameController.GameInstance.VSBallPocket(go.name);
		}
	}

	public void OnCollisionEnter(Collision collision)
    {

        // The cue ball is recognised by matching names, not by reference.
        if (PoolGameController.GameInstance.cueBall.transform.name == collision.gameObject.name)
        {//The cue ball has hit a pocket.
            PoolGameController.GameInstance.ResetTheCueBall();
            AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/cue_ball_pocket"));
			if (Global.Mode == GameMode.VS)
			{
				PoolGameController.GameInstance.VSBallPocket(PoolGameController.GameInstance.cueBall.transform.name);
			}
		}
        else
        {
            //The other ball has hit a pocket.
            AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/ball_into_pocket"));
            switch (Global.Mode)
            {
                case GameMode.two_person_practice:
                case GameMode.one_person_practice:

                    string ballName = collision.gameObject.name;
                    if (ballName.Contains("Ball"))
                    {
                        // Names follow the form BallN, e.g. "Ball12" yields 12; any other text
                        // left after removing "Ball" makes int.Parse throw.
                        int ballNum = int.Parse(ballName.Replace("Ball", string.Empty));
                        PoolGameController.GameInstance.BallPocketed(ballNum);
                        // In two-person practice the 8-ball is only hidden, not parked; in
                        // one-person practice it is parked like the rest.
                        if (ballNum != 8 || Global.Mode == GameMode.one_person_practice)
                        {
							pocket(collision.gameObject);
                        }
                        else
                        {
                            collision.gameObject.SetActive(false);
                        }
                    }
                    break;
                case GameMode.level:
                    PoolGameController.GameInstance.BallPocketedLevel(collision.transform.name);
					collision.gameObject.transform.SetAsLastSibling();
					pocket(collision.gameObject);
                    break;
                case GameMode.level_9Ball:
                    string ballName9 = collision.gameObject.name;
                    if (ballName9.Contains("Ball"))
                    {
                        int ballNum = int.Parse(ballName9.Replace("Ball", string.Empty));
                        PoolGameController.GameInstance.BallPocketed9Ball(ballNum);
                    }
					// Unlike the practice modes, a ball is parked here even if its name lacks
					// "Ball".
					pocket(collision.gameObject);
					break;
			case GameMode.teach:
                    PoolGameController.GameInstance.BallPocketedTeach();
					pocket(collision.gameObject);
					break;
				case GameMode.VS:
					string ballName_VS = collision.gameObject.name;
					if (ballName_VS.Contains("Ball"))
					{
						int ballNum = int.Parse(ballName_VS.Replace("Ball", string.Empty));
						PoolGameController.GameInstance.BallPocketed(ballNum);
						if (ballNum != 8)
						{
							pocket(collision.gameObject);
						}
						else
						{
							// Since the hidden 8-ball skips pocket(), it is reported to
							// VSBallPocket here instead.
							collision.gameObject.SetActive(false);
							PoolGameController.GameInstance.VSBallPocket(collision.gameObject.name);
						}
					}
					break;
			}
		}
    }
}
