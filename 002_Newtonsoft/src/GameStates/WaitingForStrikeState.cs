/*
 * Turns pointer and keyboard input into aiming while a shot is awaited. The constructor sets
 * global flags, caches the controller's objects, shows the target ball and loads cue values. Each
 * Update first turns a quick tap into Aim(true), then applies teach-mode gating and ends
 * ball-in-hand placement on release. It then starts placement or a rotation drag on press. A drag
 * rotates the aim, camera and cue by the signed angle between pointer samples taken around the cue
 * ball's screen position. The Horizontal axis rotates the same way. Pointer rays come from the top
 * camera whenever view exceeds 1.
 */
using UnityEngine;
using System.Collections.Generic;
using GameStates;
using UnityEngine.EventSystems;
using DG.Tweening;


namespace  GameStates
{
    public class WaitingForStrikeState : AbstractGameObjectState
    {
        private GameObject cueBall;
		private Camera mainCamera;
		private Camera topCamera;
        /// <summary>
        /// Six renderers from the controller; entering placement hides all six, but leaving it
        /// re-enables only Line and insideLine.
        /// </summary>
        private LineRenderer Line;
        private LineRenderer Line2;
        private LineRenderer Line3;
		private LineRenderer insideLine;
		private LineRenderer insideLine2;
		private LineRenderer insideLine3;
		public GameObject cueBall2;
        private PoolGameController gameController;
        private Rigidbody cueBallBody;
        private SnookerBallController cueBallController;
        /// <summary>
        /// Name of the collider last hit by a pointer ray, overwritten on every MoveCueBall and Aim
        /// call that hits something.
        /// </summary>
        private string collidername = "";
        private Ray ray;
        private RaycastHit hitInfo;
        private float angle;
        private Vector3 newDirection;
        private Vector3 verticalDirection;
        /// <summary>
        /// True while the player is dragging the cue ball in hand; it disables tap aiming and
        /// rotation drags until Fire1 is released.
        /// </summary>
        public bool moveCueBall;
        private bool moveCamera = false;
        private bool moveCross = false;
        private Vector3 hitInfopoint;

		private bool drag = false;
		private float touchDownTime=0;
		private Vector2 touchDownPos;
	    /// <summary>
	    /// Latched true once a ray hits the table or a ball, after which Aim follows any hit
	    /// collider until Fire1 is released.
	    /// </summary>
	    private bool aim=false;
		private bool aimBall=false;

		/// <summary>
		/// Vector2.zero marks that no drag sample exists yet for the current press; it is reset on
		/// release.
		/// </summary>
		private Vector2 lastDragPos = Vector2.zero;

        public WaitingForStrikeState(MonoBehaviour parent, bool retry = false)
            : base(parent)
        {
            Global.CheckSleep = false;
            Global.Strike = true;

            gameController = (PoolGameController)parent;
            // Cleared at the start of every turn so a previous turn's value does not carry over.
            PoolGameController.GameInstance.CurrentPlayer.CombeFail = false;

            cueBall = gameController.cueBall;
			mainCamera = gameController.mainCamera.GetComponent<Camera>();
			topCamera = gameController.topCamera.GetComponent<Camera>();
            Line = gameController.Line;
            Line2 = gameController.Line2;
            Line3 = gameController.Line3;
			insideLine = gameController.insideLine;
			insideLine2 = gameController.insideLine2;
			insideLine3 = gameController.insideLine3;
			cueBall2 = gameController.cueBall2;
		
            cueBall.GetComponent<CueBallScript>().collisionAdjusting = false;

            // Only runs once the cue has been initialised; otherwise Aim calls InitCue on the
            // first aim outside teach mode.
            if (Global.Init)
            {
                gameController.ControlBarVisable(true);
                Line.enabled = true;
				insideLine.enabled = true;
                gameController.cue.GetComponent<Renderer>().enabled = true;
                gameController.Cross();
            }

			if (Global.Mode == GameMode.one_person_practice || Global.Mode== GameMode.VS)
			{
				// A retry keeps the existing target marker and does not call Stroke again.
				if( !retry )
				{
					gameController.HideTargetBall();
					gameController.CurrentPlayer.Stroke();

					if( gameController.CurrentPlayer.TargetBall == BasePlayer.Target.STRIPE ) {
						gameController.ShowTargetBall(SnookerBallController.BallType.STRIPE);
					}
					else if( gameController.CurrentPlayer.TargetBall == BasePlayer.Target.SOLID ) {
						gameController.ShowTargetBall(SnookerBallController.BallType.SOLID);
					}
					else if( gameController.CurrentPlayer.TargetBall == BasePlayer.Target.Black ) {
						gameController.ShowTargetBall(SnookerBallController.BallType.BLACK);
					}
				}
			}
            if (Global.Mode == GameMode.level_9Ball)
            {
                int target = CalculateTargetBall_9Ball();
				gameController.Target_9Ball = target;
                gameController.ShowTargetBall(target);
            }

            gameController.currentPlayerContinuesToPlay = false;

			if(Global.Mode != GameMode.teach)
			{
				// A cue with no durability left falls back to cueItem[0]; force is scaled by 10,
				// so a configured force of 5 gives Global.Force 50.
				if( GameDataManager.GameData.Cue[GameDataManager.GameData.currentCue].Durability<=0)
				{

					Global.Force =XmlConfigManager.Init._CueSetting.cueItem[0].force*10;
					Global.Aim=XmlConfigManager.Init._CueSetting.cueItem[0].aim;
				}
				else
				{
					Global.Force =XmlConfigManager.Init._CueSetting.cueItem[GameDataManager.GameData.currentCue].force*10;
					Global.Aim=XmlConfigManager.Init._CueSetting.cueItem[GameDataManager.GameData.currentCue].aim;
				}
			}

            cueBallBody = cueBall.GetComponent<Rigidbody>();
            cueBallController = cueBall.GetComponent<SnookerBallController>();
        }

		private void MoveCueBall(bool pressed = false)
        {
			if(PoolGameController.GameInstance.view>1)
			{
				ray = topCamera.ScreenPointToRay( Input.mousePosition );
			}
			else
			{
				ray = mainCamera.ScreenPointToRay( Input.mousePosition );
			}

            // Hits the cue ball or anything else; with moveCueBall false it only checks whether
            // the press starts ball-in-hand.
            if (Physics.Raycast(ray, out hitInfo))
            {
                collidername = hitInfo.collider.name;

                if (moveCueBall)
                {
                    Vector3 placePosition = new Vector3(hitInfo.point.x, -1f, hitInfo.point.z);
                    // With a limited free hit, the ball's z is capped at -6.8, so a hit at z = 3
                    // is placed at -6.8.
                    if (gameController.CurrentPlayer.resetCueBall == BasePlayer.FreeHitting.limit && placePosition.z > -6.8f)
                    {
                        placePosition.z = -6.8f;
                    }

                    // Casting straight down from 10 units above means the ball moves only over a
                    // collider whose name contains "table". This call overwrites hitInfo.
                    Ray downRay = new Ray(placePosition + new Vector3(0, 10, 0), Vector3.down);
                    if (Physics.Raycast(downRay, out hitInfo) && hitInfo.collider.name.Contains("table"))
                    {
                        // Clamps x to ±5.8 and z to ±12.1 and fixes the height at 0.42; for
                        // example, a hit at x = 7 is placed at x = 5.8.
                        placePosition = new Vector3(Mathf.Max(Mathf.Min(5.8f, hitInfo.point.x), -5.8f), 0.42f, Mathf.Max(Mathf.Min(12.1f, hitInfo.point.z), -12.1f));
                        cueBall.transform.position = placePosition;

                        cueBallController.InstantiateShadow();
                        cueBallBody.Sleep();
                    }

                    // Keeps the free-ball frame over the ball's screen position even when the down
                    // ray missed and the ball stayed put.
                    gameController.FreeBallFrame.transform.position =  (PoolGameController.GameInstance.view>1?topCamera:mainCamera).WorldToScreenPoint(cueBall.transform.position);
                }
                else
                {
                    // A press counts as on the cue ball if the ray hits the object named CueBall
                    // or lands within 1.2 units of its centre.
                    if ((collidername == "CueBall" || Vector3.Distance(cueBall.transform.position, hitInfo.point) < 1.2f))
                    {
                        if (pressed && gameController.CurrentPlayer.resetCueBall != BasePlayer.FreeHitting.NULL)
                        {
                            gameController.FreeBallFrame.SetActive(true);
                            moveCueBall = true;
                            // Disabling the collider and making the body kinematic stops physics
                            // from moving the ball while it is placed by hand.
                            cueBall.GetComponent<SphereCollider>().enabled = false;
                            cueBall.GetComponent<Rigidbody>().isKinematic = true;
                            Line.enabled = false;
                            Line2.enabled = false;
                            Line3.enabled = false;
                            insideLine.enabled = false;
                            insideLine2.enabled = false;
                            insideLine3.enabled = false;
                            gameController.cue.GetComponent<Renderer>().enabled = false;
                            cueBall2.SetActive(false);
                        }
                    }
                }
			}
		}

        /// <summary>
        /// Returns the lowest ball number among Ball1 to Ball9 still found under redBalls, or -1 if
        /// none remain; with Ball1 and Ball2 gone and Ball3 present, it returns 3.
        /// </summary>
        private int CalculateTargetBall_9Ball()
        {
            for (int i = 1; i <= 9; i++)
            {
                Transform tBall = gameController.redBalls.transform.Find("Ball" + i.ToString());
                if (tBall != null)
                    return i;
            }
            return -1;
        }

		private bool pressUI(){
			//判断是否UI事件
			var pointer = new PointerEventData(EventSystem.current); 
			pointer.position = Input.mousePosition;
			List<RaycastResult> hits = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointer, hits);

			// Because && binds tighter than ||, this is true when the first UI hit is neither
			// named FreeBall nor contains Msg, and always true when Global.Drag is set.
			if (hits.Count > 0 && hits [0].gameObject.name != "FreeBall" && !hits [0].gameObject.name.Contains ("Msg")||Global.Drag)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		private void Aim(bool pressed = false)
		{
	
			//判断是否UI事件
			var pointer = new PointerEventData(EventSystem.current); 
			pointer.position = Input.mousePosition;

			List<RaycastResult> hits = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointer, hits);

			// A press over UI is ignored so that buttons do not also aim.
			if ( pressUI() )
			{
				return;
			}
	
			if(PoolGameController.GameInstance.view>1)
			{
				ray = topCamera.ScreenPointToRay( Input.mousePosition );
			}
			else
			{
				ray = mainCamera.ScreenPointToRay( Input.mousePosition );
			}

			if (Physics.Raycast(ray, out hitInfo))
			{
                collidername = hitInfo.collider.name;

                if (Global.Mode == GameMode.teach && PoolGameController.GameInstance.TeachState == Teach.WaitTrim)
                {
                    return;
                }
				// During the click-ball lesson, a hit only advances to WaitTrim when the collider
				// is named Red; no aiming happens in this state.
				if(Global.Mode == GameMode.teach && PoolGameController.GameInstance.TeachState == Teach.WaitClickBall)
				{
					if(hitInfo.collider.name=="Red")
					{
                        PoolGameController.GameInstance.SetTeachState(Teach.WaitTrim);
					}
					return;
				}

				if(Global.Mode != GameMode.teach && !Global.Init)
				{		
						Global.Init=true;
						gameController.InitCue(true);
				}

                aimBall = hitInfo.collider.tag.Contains("Ball");
                // The third argument requests the ball-aim case only for a tap that landed on a
                // ball-tagged collider.
                if (aim||collidername.Contains("table")||aimBall)
				{
                    aim = true;

                    hitInfopoint = hitInfo.point;
                    gameController.cue.GetComponent<cueScript>().aimAt(hitInfopoint, forceBarScript.BarFillAmount, aimBall && pressed);
                    moveCross = true;
                    // moveCamera makes this same Update move the camera behind the cue ball,
                    // because moveCross is cleared later in the frame before that check.
                    moveCamera = true;
                  }
			}
        }


		/// <summary>
		/// Rotates the strike direction, main camera and cue by the same angle about the vertical
		/// through the cue ball, so all three stay aligned. Angles under 0.1 degrees are ignored to
		/// avoid jitter from tiny drags.
		/// </summary>
		private void Minitrim(float angle)
		{
			
			if(Mathf.Abs(angle)<0.1f)
			{
				return;
			}

			PoolGameController.GameInstance.Aim(Quaternion.AngleAxis(angle, Vector3.up)*PoolGameController.GameInstance.strikeDirection , 0);
			PoolGameController.GameInstance.mainCamera.transform.RotateAround(PoolGameController.GameInstance.cueBall.transform.position,  Vector3.up, angle);
			PoolGameController.GameInstance.cue.transform.RotateAround(PoolGameController.GameInstance.cueBall.transform.position, Vector3.up, angle);
			PoolGameController.GameInstance.Cross();
		}


		//判断方方向
		public static int CalculatorDirect(Vector2 A ,Vector2 B)
		{
			float cross=0;
			cross=(A.x*B.y-A.y*B.x);
			return cross>0?1:-1;
		}


	
		public override void Update()
		{
			if ( !moveCueBall&&(Input.GetMouseButtonUp(0) || (Input.touchCount > 0 &&Input.GetTouch (0).phase == TouchPhase.Ended))) {
				// A tap is a release within 0.4 s of the press and under 3% of screen width from
				// it; on a 1000-pixel-wide screen that means under 30 px.
				if ((Time.realtimeSinceStartup - touchDownTime < 0.4f) && Vector2.Distance(Input.mousePosition, touchDownPos)<Screen.width*0.03f)
				{
					 Aim(true);
				}
				lastDragPos=Vector2.zero;

			}


            if (Global.Mode == GameMode.teach && PoolGameController.GameInstance.TeachState == Teach.WaitTrim)
            {
                return;
            }

            // In teach mode only the WaitAim and WaitClickBall lessons accept the input below; the
            // tap check above has already run, and Aim applies its own teach checks.
            if (Global.Mode == GameMode.teach && PoolGameController.GameInstance.TeachState != Teach.WaitAim && PoolGameController.GameInstance.TeachState != Teach.WaitClickBall)
            {
                return;
            }

	        if(Input.GetButtonUp("Fire1"))
	        {
					if(aim)
					{
						aim=false;
					}


					if(moveCueBall)
					{
						moveCueBall = false;
						gameController.FreeBallFrame.SetActive(false);
					cueBall.GetComponent<SphereCollider>().enabled = true;
					cueBall.GetComponent<Rigidbody>().isKinematic = false;
						Line.enabled = true;
					insideLine.enabled = true;
					gameController.cue.GetComponent<Renderer>().enabled = true;
			                cueBall2.SetActive(true);
						// Re-aims at the last aim point without striking, so the guide lines match
						// the ball's new position.
						gameController.cue.GetComponent<cueScript>().aimAt( hitInfopoint, forceBarScript.BarFillAmount, false);
					}



	        }
            moveCross = false;

			//touch and drag
			if((Input.GetMouseButtonDown(0) || (Input.touchCount > 0 &&Input.GetTouch (0).phase == TouchPhase.Began)))
			{
				touchDownTime=Time.realtimeSinceStartup;
				touchDownPos=Input.mousePosition;

				MoveCueBall (true);

				drag = false;
			}
			// && binds tighter than ||, so a touch in the Moved phase calls MoveCueBall even
			// outside placement. With pressed false, that call only updates collidername.
			if ( moveCueBall && Input.GetMouseButton(0)||(Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Moved))
			{
				MoveCueBall ();

			}
			
			if(!moveCueBall)
			{
				if(Input.GetMouseButton(0)||(Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Moved))
				{
					// A hold becomes a drag after 0.4 s or beyond 4% of screen width; the first
					// qualifying sample only decides whether the drag started over UI.
					if (Time.realtimeSinceStartup-touchDownTime>0.4f || Vector2.Distance(Input.mousePosition, touchDownPos)>Screen.width*0.04f)
					{
						if(lastDragPos!=Vector2.zero)
						{
							if(drag)
							{
								var dPre=lastDragPos-(PoolGameController.GameInstance.view>1?topCamera:mainCamera).WorldToScreenPoint(cueBall.transform.position).IgnoreZAxis();

								var dCurr=Input.mousePosition.IgnoreZAxis()-(PoolGameController.GameInstance.view>1?topCamera:mainCamera).WorldToScreenPoint(cueBall.transform.position).IgnoreZAxis();
								// Vector2.Angle is unsigned (0 to 180), so CalculatorDirect
								// supplies the sign; both vectors are measured from the cue ball's
								// screen position.
								float angle=Vector2.Angle(dCurr,dPre);
								if(CalculatorDirect(dCurr,dPre)<0)
									angle=-angle;
								Minitrim(angle);
							}
						}else{
							if  (pressUI()){
								drag=false;
							}else{
								drag=true;
							}
						}
						lastDragPos=Input.mousePosition.IgnoreZAxis();
					}
					
					
				}

			}

            if (!moveCross && moveCamera)
            {
                moveCamera = false;
				// Places the camera 15 units behind the ball along strikeDirection and 6 units up,
				// then points it at the ball.
				mainCamera.transform.position =  PoolGameController.GameInstance.cueBall.transform.position + PoolGameController.GameInstance.strikeDirection * -15f + new Vector3(0f, 6f, 0f);
                mainCamera.transform.LookAt(cueBall.transform.position);
            }

            if (gameController.cross)
            {
                gameController.cross = false;
                gameController.Cross();
            }


			float horizontal = Input.GetAxis("Horizontal");
			if(horizontal!=0)
			{
				// Turns at 75 degrees per second times the axis value; at full input and 60 fps
				// that is 1.25 degrees per frame.
				angle = horizontal*75 * Time.deltaTime;
				gameController.Aim(Quaternion.AngleAxis(angle, Vector3.up)*gameController.strikeDirection, 0);
				mainCamera.transform.RotateAround(cueBall.transform.position,  Vector3.up, angle);
				gameController.cue.transform.RotateAround(cueBall.transform.position, Vector3.up, angle);
				gameController.Cross();


			}
        }
    }
}
