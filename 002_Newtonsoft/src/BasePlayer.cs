/*
 * Holds one player's pool-game state: the ball group they aim for, the distinct balls they have
 * pocketed, shot and timeout counters, and a 30-second turn timer shown on a fill bar in their
 * score panel. Stroke starts the timer and Update counts it down each frame. Under ten seconds it
 * gives a one-time warning, and when time runs out it hands over the turn or the match through
 * PoolGameController, depending on Global.Mode. TimePause and EndStroke stop the countdown, and
 * Restart clears counters and collected balls for a new game.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BasePlayer : MonoBehaviour {
	public bool IsMe;
	public GameObject ScorePanel;
	public bool FoulFailed;
    public bool Foul;
	public bool FoulFailedLeave;
	public enum FreeHitting {
		NULL,
		general,
		limit,
		origin,
		generalNoReset
	}
	public FreeHitting resetCueBall = FreeHitting.NULL;
	public string PlayerName;

	public enum Target {
		STRIPE,
		SOLID,
		Choosing,
		Black
	}

	public Target TargetBall = Target.Choosing;

	readonly IList<int> ballsCollected = new List<int>();
	private Image TimeBar;

	public bool CombeFail {
		get;
		set;
	}
	public int Combe {
		get;
		set;
	}

	public int CombeMax {
		get;
		set;
	}

	public int Shot {
		get;
		set;
	}

	public int ValidShot {
		get;
		set;
	}

	public int TimeoutCount {
		get;
		set;
	}

	public int Points {
		get {
			return ballsCollected.Count;
		}
	}

	/// <summary>
	/// Ignores a ball already collected, so Points counts each ball once. The score panel takes a
	/// zero-based index, so ball 1 goes to slot 0.
	/// </summary>
	public void Collect(int ballNumber) {
		if (ballsCollected.Contains (ballNumber)) {
			return;
		}
		ballsCollected.Add (ballNumber);
		if (Global.Mode == GameMode.one_person_practice || Global.Mode == GameMode.VS) {
			ScorePanel.GetComponent<Portrait8ballScript>().Collect(ballNumber - 1);
		}
	}

    void Start() {
        Restart();
		if (TimeBar != null) {
			TimeBar.color = Color.green;
		}
    }

	public void Restart() {
		Combe = CombeMax = Shot = ValidShot = TimeoutCount = 0;
		TargetBall = Target.Choosing;
	    FoulFailed = false;
        Foul = false;
		ballsCollected.Clear ();
	}

	public float time = 30;
	private bool stroking = false;
	private bool playTimeLess = false;
	/// <summary>
	/// Resets the countdown to a full 30 seconds and re-arms the under-ten-seconds warning. The bar
	/// is looked up under the panel's "bar" child on first use.
	/// </summary>
	public void Stroke() {
		playTimeLess = false;
		time = 30;
		stroking = true;
		if (!TimeBar) {
			TimeBar = ScorePanel.transform.Find ("bar").GetComponent<Image>();
		}
		TimeBar.fillAmount = 1;
		TimeBar.enabled = true;
		TimeBar.color = Color.green;
	}

	public void TimePause() {
		stroking = false;
	}

	public void EndStroke() {
		stroking = false;
		if (TimeBar != null) {
			TimeBar.enabled = false;
		}
	}

	/// <summary>
	/// While the turn is running and between 0.5 and 10 seconds remain, tweens the bar to red over
	/// half a second and back to green over the next half, once per second.
	/// </summary>
	IEnumerator flicker() {
		while (stroking && (time >= 0.5f && time < 10f)) {
			TimeBar.DOColor (Color.red, 0.5f);
			TimeBar.DOColor (Color.green, 0.5f).SetDelay (0.5f);
			yield return new WaitForSeconds (1);
		}
	}

    public virtual void Update() {
        if (stroking)
        {
            time -= Time.deltaTime;
			// Without a bar the timeout handling below is never reached, though time keeps
			// falling.
			if (TimeBar == null) {
				return;
			}
			// Bar shows the remaining share of 30 seconds, e.g. 15 seconds left gives 0.5.
			TimeBar.fillAmount = time / 30;
			// playTimeLess limits the flicker and warning sound to one start per turn.
			if (time < 10 && !playTimeLess) {
				StartCoroutine (flicker ());
				playTimeLess = true;
				AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/time_less"));
			}
            if (time <= 0)
            {
                switch (Global.Mode)
                {
                    case GameMode.two_person_practice:
                        stroking = false;
                        resetCueBall = BasePlayer.FreeHitting.NULL;
                        Foul = true;
                        PoolGameController.GameInstance.OtherPlayer.resetCueBall = BasePlayer.FreeHitting.generalNoReset;
						
                        PoolGameController.GameInstance.NextPlayer();
						PoolGameController.GameInstance.currentState = new GameStates.WaitingForStrikeState(PoolGameController.GameInstance, false);
                        break;
                    case GameMode.one_person_practice:
                        stroking = false;
                        PoolGameController.GameInstance.NextPlayer();
                        PoolGameController.GameInstance.currentState = new GameStates.WaitingForStrikeState(PoolGameController.GameInstance, false);
                        break;
					case GameMode.VS:
						stroking = false;
						resetCueBall = BasePlayer.FreeHitting.NULL;
	                    Foul = true;
						// Only the local player's timeouts are counted. The first two pass the
						// turn with a free hit for the opponent, and the third ends the match as a
						// foul leave.
						if (IsMe) {
							TimeoutCount++;
							if (TimeoutCount < 3) {
								PoolGameController.GameInstance.OtherPlayer.resetCueBall = BasePlayer.FreeHitting.generalNoReset;

								PoolGameController.GameInstance.VSChangePlayer();

							} else {
								PoolGameController.GameInstance.OtherPlayer.resetCueBall = BasePlayer.FreeHitting.generalNoReset;

								if (IsMe)
								{
									FoulFailedLeave = true;
									PoolGameController.GameInstance.IsVSEndMatch = true;
                                    PoolGameController.GameInstance.EndMatch();
									PoolGameController.GameInstance.VSEndMatch("FoulFailedLeave");
								}		
							}
						}
	                    break;
                }
            }
        }
    }
}
