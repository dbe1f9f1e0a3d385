/*
 * Runs the cue ball for one shot. Shot caps and applies the strike force and stores the side
 * offset and cue distance. On the first non-table contact, OnCollisionEnter turns that offset into
 * spin. An optional adjusting mode lets MyCollision set the velocities after impact directly: it
 * fires when the ball moves away from the controller's hitPoint, or when it touches HitBall while
 * moving. The first ball touched in a shot is passed to ErrorShot, which applies level penalties
 * or marks a foul. Shot must run first, because it resets the force, the first-contact state and
 * the recorded velocity.
 */
using UnityEngine;

public class CueBallScript : MonoBehaviour {

	/// <summary>
	/// Counts the fixed steps during which angular drag is held at zero; it is set to 2 right after
	/// spin is applied.
	/// </summary>
	private float frame = 0;
	public bool sidenable = false;
	private Rigidbody body;

	public bool collisionAdjusting = false;
	private int count_tmp;
	private float dis;
	private float dislast;
	private Vector3 force, start, v0;
	public Vector2 sidepos = Vector2.zero;
	private float dis_cue_hitpoint;
	/// <summary>
	/// Cleared by Shot and set by ErrorShot, so only the first ball contact of a shot is judged.
	/// </summary>
	private bool firstCollision = false;
	public SnookerBallController.BallType FirstCollisionType { get; private set; } //仅用于判定play5/8球规则出错
	private float screenScale;
	// Use this for initialization
	void Start () {
		body = GetComponent<Rigidbody >();
		// Raised above Unity's default limit of 7 so the spin torques applied later are not
		// clipped.
		body.maxAngularVelocity = 140;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if(!body.IsSleeping ())
		{
			count_tmp--;
		}
		if(frame>0)
		{
			frame--;
			body.angularDrag = 0;
		}

		if(collisionAdjusting)
		{
			v0 = body.velocity;
			dis = Vector3.Distance (transform.position, PoolGameController.GameInstance.hitPoint);
			// While the ball approaches hitPoint, dis shrinks; dislast starts at 10000, so the
			// first step never triggers. If dislast is 0.1 and dis is 0.5, the ball has moved 0.4
			// away, which is more than 0.3, so the impact is applied even without a physics
			// contact.
			if(dislast+0.3f<dis)
			{
				MyCollision();
			}
			dislast = dis;
		}
	}

	public void Shot (Vector3 force, Vector2 sidepos,float dis_cue_hitpoint)
	{
		start = transform.position;
		// The force is clamped to 5000 per unit of mass and keeps its direction: with mass 1, a
		// force of 8000 is scaled by 5000/8000 down to 5000.
		if(force.magnitude > 5000*body.mass)
		{
			force *= (5000*body.mass)/force.magnitude;
		}
		// Measured against a 480-pixel-high screen; sidepos is later divided by 90*screenScale, so
		// the same offset fraction results at any screen height.
		screenScale = Screen.height / 480.0f;
		this.force = force;
		this.sidepos = sidepos;
		this.dis_cue_hitpoint = dis_cue_hitpoint;

		count_tmp = 100;
		v0 = Vector3.zero;

		// The sound choice uses the already capped force.
		if (force.magnitude > 3000) {
			AudioManager.Init.PlayOneShot (Resources.Load<AudioClip>("Audio/cue_collision_strong"));
		} else {
			AudioManager.Init.PlayOneShot (Resources.Load<AudioClip>("Audio/cue_collision_weak"));
		}
		// Durability only drops while it is above zero; RefreshCueState is told whether it has
		// just reached zero, and teach mode skips the refresh.
		if (GameDataManager.GameData.Cue [GameDataManager.GameData.currentCue].Durability > 0) {
			GameDataManager.GameData.Cue [GameDataManager.GameData.currentCue].Durability--;
			if (Global.Mode != GameMode.teach) {
				PoolGameController.GameInstance.RefreshCueState (GameDataManager.GameData.Cue [GameDataManager.GameData.currentCue].Durability == 0, true);
			}
		}
		firstCollision = false;
		FirstCollisionType = SnookerBallController.BallType.WHITE;
		body.AddForce (force);
	}

	public void CollisionAdjusting ()
	{
		collisionAdjusting = true;
		dis = 100;
		dislast = 10000;
	}

	void OnCollisionEnter (Collision collision)
	{
		// sidenable is cleared below, so spin is applied at most once until something sets it
		// again; table contacts never trigger it.
		if (sidenable && sidepos != Vector2.zero) {
			if (!collision.transform.name.Contains("table")) {
				float M = 0.165f; // 台球质量（单位：kg）
				float v_cb = force.magnitude*0.1f;
				float dis2 = dis_cue_hitpoint*0.1f;
				float mu = 0.2f;
				float R1 = 2;
				// The offset is scaled to the 0.037 radius: with screenScale 1, a sidepos.x of 45
				// gives 45/90*0.037 = 0.0185.
				float theta_x = sidepos.x/(90*screenScale) * 0.037f;
				float theta_y = sidepos.y/(90*screenScale) * 0.037f;
				float r = 0.037f; //球半径（单位：m）
				float pi = 10;
				float w_x = (v_cb * theta_x * M) / (40 * r * r);
				float w_y = (14 * Mathf.Pow(v_cb / R1, 2) * (1 - 2.5f*theta_y*M/r) - 2 * Mathf.Pow(v_cb / R1, 2) * Mathf.Pow((1 - 2.5f*theta_y*M/r),2)) /  (122500 * pi * mu);
				float w_z = 0;
				float f = 1f;
				float k = 0.005f;
			
				float dis_per = 0;
				// The branch is chosen by comparing the scaled cue distance dis2 with w_y*f.
				if (dis2 > w_y * f) {
					dis_per = (-Mathf.Pow (Mathf.Pow ((v_cb * r + v_cb * theta_y * M) / (70 * R1 * r), 2) 
						- 2 * pi * k * (dis2 - (14 * v_cb * (v_cb - 2.5f * v_cb * theta_y * M / r) 
						    - 2 * Mathf.Pow (v_cb - 2.5f * v_cb * theta_y * M / r, 2)) / (122500 * R1 * R1 * pi * mu)), 0.5f)) / r;
				} else {
					dis_per = -(((v_cb - Mathf.Pow (v_cb * v_cb - 5000 * R1 * R1 * pi * mu * (dis2 / f), 0.5f)) / (20 * R1 * r)) + (v_cb * theta_y * M) / (20 * R1 * r * r));
				}
				body.maxAngularVelocity = 140;
				frame = 2;
				sidenable = false;

				transform.LookAt(transform.position + new Vector3(0f, 1f, 0f), PoolGameController.GameInstance.strikeDirection + transform.position);
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 90f);
				// q turns strikeDirection onto world x, and the spin vector built from w_z, w_x
				// and dis_per is rotated by it.
				Quaternion q = Quaternion.FromToRotation(PoolGameController.GameInstance.strikeDirection, new Vector3(1f, 0f, 0f));
				Vector3 h = q * (new Vector3(w_z, w_x, dis_per));
				body.angularVelocity = Vector3.zero;
				body.angularDrag = 0f;
				// Angular velocity and drag are zeroed first so earlier spin does not add to this
				// torque; its size is 5.48*|dis_per|, and frame keeps drag at zero for the next
				// two fixed steps.
				body.AddTorque(new Vector3(-h.x, - h.y, h.z).normalized * (5.48f * Mathf.Abs (dis_per)));
			}
		}

		// Touching the expected ball ends adjusting mode; the velocities are only redistributed if
		// v0, last recorded in FixedUpdate, exceeds 0.01.
		if (collisionAdjusting && collision.transform.name == PoolGameController.GameInstance.HitBall.name) {
			collisionAdjusting = false;
			if (v0.magnitude > 0.01f) {
				MyCollision();
			}
		}
		// The first contact with any object whose tag contains "Ball" is judged; ErrorShot sets
		// firstCollision so later contacts are ignored.
		if(!firstCollision && collision.transform.tag.Contains("Ball")) { //用于play58球的规则判定
			FirstCollisionType = collision.transform.GetComponent<SnookerBallController>().ballType;
			ErrorShot(FirstCollisionType, collision.transform.name);
		}
	}

	/// <summary>
	/// The cases are checked in order. In level mode a Punish ball costs 2 penalty units. Once a
	/// target is chosen, a first ball that does not match SOLID, STRIPE or Black is a foul, and the
	/// other player gets generalNoReset. While the target is still Choosing, in level_9Ball mode a
	/// ball not named "Ball"+Target_9Ball costs the configured time or stroke penalty, which is
	/// skipped if it is zero. Whenever Penalties returns true, LevelFail is set.
	/// </summary>
	void ErrorShot(SnookerBallController.BallType balltype, string ballName) {
		firstCollision = true;
		//首次碰撞到的球非可打的球
		BasePlayer.Target target = PoolGameController.GameInstance.CurrentPlayer.TargetBall;
		if (Global.Mode == GameMode.level &&  balltype == SnookerBallController.BallType.Punish) {
			bool failed = PoolGameController.GameInstance.CurrentPlayer.ScorePanel.GetComponent<PortraitLevelScript>().Penalties (2);	
			PoolGameController.GameInstance.CurrentPlayer.CombeFail = true;
			MessageHelper.Instance.ShowMessage("Message", "barrierball1", string.Empty, MessageHelper.MessageAnchor.Center);
			if(failed) {
				Global.LevelFail = true;
			}
		} else if (target != BasePlayer.Target.Choosing) {
			if ((target == BasePlayer.Target.SOLID && balltype != SnookerBallController.BallType.SOLID) ||
			    (target == BasePlayer.Target.STRIPE && balltype != SnookerBallController.BallType.STRIPE) ||
			    (target == BasePlayer.Target.Black && balltype != SnookerBallController.BallType.BLACK)) {
				//有些球型只能打指定的球，则错误击球，不放置母球
				PoolGameController.GameInstance.OtherPlayer.resetCueBall = BasePlayer.FreeHitting.generalNoReset;
				PoolGameController.GameInstance.CurrentPlayer.Foul = true;
			}
		} else {
			if(Global.Mode == GameMode.level_9Ball 
				&& ballName != "Ball" + PoolGameController.GameInstance.Target_9Ball)  {
				int penalty = LoadLevel.Instance.timeEnabled ? LoadLevel.Instance.foulTime3 : LoadLevel.Instance.foulStrokes3;
				if(penalty != 0) {
					bool failed = PoolGameController.GameInstance.CurrentPlayer.ScorePanel.GetComponent<PortraitLevelScript>().Penalties(penalty);	
					PoolGameController.GameInstance.CurrentPlayer.CombeFail = true;
					MessageHelper.Instance.ShowMessage("Message", "wrongball", string.Empty, MessageHelper.MessageAnchor.Center);
					if(failed) {
						Global.LevelFail = true;
					}
				}
			}
			
		}
	}

	/// <summary>
	/// For a "Ball", the cue ball snaps to hitPoint and its velocity is split. The part along the
	/// line from hitPoint to HitBall's centre goes to HitBall, and the rest stays with the cue
	/// ball. For example, a speed of 2 at 60 degrees gives a part of 2*0.5 = 1 along the line. The
	/// cosine is floored at 0.05, so even glancing hits pass some speed on. For a "StaticBall", the
	/// cue ball gets ExpectedV2 scaled by its speed.
	/// </summary>
	void MyCollision ()
	{
		// Cleared first so FixedUpdate does not call this again.
		collisionAdjusting = false;
		if(PoolGameController.GameInstance.HitBall.tag=="Ball")
		{
			transform.position = PoolGameController.GameInstance.hitPoint;
			Vector3 v0_normalized = (PoolGameController.GameInstance.HitBall.position - PoolGameController.GameInstance.hitPoint).normalized;
			float theta = Vector3.Angle(v0_normalized, v0);
			Vector3 v0_normal = v0_normalized*v0.magnitude*Mathf.Max(0.05f,Mathf.Cos(theta/180f*Mathf.PI));
			Vector3 v1 = v0 - v0_normal;
			body.velocity=v1;
			PoolGameController.GameInstance.HitBall.GetComponent<Rigidbody>().velocity=v0_normal;
		}
		else if(PoolGameController.GameInstance.HitBall.tag=="StaticBall")
		{
			Vector3 v1 = PoolGameController.GameInstance.ExpectedV2*v0.magnitude;
			body.velocity=v1;
		}
		// As in OnCollisionEnter, only the shot's first contact decides the foul.
		if(!firstCollision) {
			FirstCollisionType = PoolGameController.GameInstance.HitBall.GetComponent<SnookerBallController>().ballType;
			ErrorShot (FirstCollisionType, PoolGameController.GameInstance.HitBall.name);
		}
	}
}
