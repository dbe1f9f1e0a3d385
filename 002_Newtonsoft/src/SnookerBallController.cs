/*
 * Adjusts one ball's physics and manages its shadow and target marker in Unity. Start caches the
 * Rigidbody and creates a shadow from the shared PoolGameController prefab, which Update keeps
 * 0.35 units below the ball while it is awake. The collision callbacks play sounds, set Cushing on
 * cushion contact, push the ball down at pockets and count contact frames to put a resting ball to
 * sleep. FixedUpdate scales angular drag with spin and damps upward velocity. OnDestroy removes
 * the shadow and marker, so unload cleans them up too.
 */
using UnityEngine;

public class SnookerBallController : MonoBehaviour
{
    public bool Cushing = false;
    GameObject shadow;
    public enum BallType
    {
        STRIPE,
        SOLID,
        BLACK,
        WHITE,
        Static,
        Punish,
        Useless,
        Red
    }
    public BallType ballType;
    Rigidbody body;
    GameObject target;
    public GameObject targetUI;
    float speedx = 0, speedz = 0;
    int amendmentCount = 0;
    void Start() {
        body = this.GetComponent<Rigidbody>();
        // A ball sleeps once its energy falls below 0.08, and Update then stops moving its shadow.
        body.sleepThreshold = 0.08f;
        // Lifts Unity's default cap of 7 rad/s so that hard spin is not clipped.
        body.maxAngularVelocity = 140;
        Cushing = true;
        InstantiateShadow();
    }
    public void InstantiateShadow()
    {
        // Reuses any existing shadow, so repeated calls only move it.
        if (!shadow)
            shadow = Instantiate(PoolGameController.GameInstance.Shadow);
        shadow.transform.position = transform.position + new Vector3(0f, -0.35f, 0f);
    }
    void OnDestroy()
    {
        if(shadow)
            Destroy(shadow);
        if (target)
            Destroy(target);
    }

    public void unload()
    {
        // Removes only this component; Unity still calls OnDestroy, which destroys the shadow and
        // the target.
        Destroy(this);
    }

    public void ShowTarget(bool visable)
    {
        if (visable)
        {
            // The marker is created once and then only moved on later calls.
            if (target == null)
                target = Instantiate(targetUI);
            target.transform.position = transform.position + new Vector3(0, -0.3f, 0);
        }
        else if (target)
            Destroy(target);
        
    }

    #region Touch and Stay
    /// <summary>
    /// 碰撞修正，避免球被主任务顶住
    /// 当球停留碰撞达到10次后，速度很小时使球休眠
    /// </summary>
    /// <param name="collision"></param>
    void OnCollisionStay(Collision collision)
    {
        amendmentCount++;
        // After ten stay frames without a new contact, corrections stop and the ball sleeps once
        // slower than 0.005.
        if (amendmentCount >= 10)
        {
            if (body.velocity.magnitude < 0.005f)
            {
                body.Sleep();
            }
            return;
        }

        string otherName = collision.transform.name;
        if (otherName.Contains("Confine"))
        {
            if (otherName.Contains("long"))
            {
                if (Mathf.Abs(body.velocity.x) < Mathf.Abs(speedx))
                {
                    body.velocity = new Vector3(speedx, 0, speedz);
                    return;
                }
            }
            if (otherName.Contains("short"))
            {
                if (Mathf.Abs(body.velocity.z) < Mathf.Abs(speedz))
                {
                    body.velocity = new Vector3(speedx, 0, speedz);
                }
            }
        }
    }

    /// <summary>
    /// 进入碰撞
    /// </summary>
    /// <param name="collision"></param>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == "Ball")
        {
            AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/ball_collision"));
        }
        // Each new contact restarts the stay-frame count.
        amendmentCount = 0;
        /// 碰撞了之后的处理
        string name = collision.transform.name;
        /// 靠边
        if (name.Contains("Confine"))
        {
            AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/cushion_collision"));
            if (!Cushing)
            {
                Cushing = true;
            }
        }
        /// 袋边
        if (collision.transform.name == "Confine_Pockets")
        {
            // The name "Confine_Pockets" also contains "Confine", so the cushion sound plays here
            // as well.
            body.AddForce(new Vector3(0, -200, 0));
        }
    }
    #endregion

    public void SetShadowPosition()
    {
        shadow.transform.position = transform.position + new Vector3(0f, -0.35f, 0f);
    }

    private void Update()
    {
        if (shadow && !body.IsSleeping())
        {
            shadow.transform.position = transform.position + new Vector3(0f, -0.35f, 0f);
        }
    }
    /// <summary>
    /// 使用定点更新来修正球体的一些易变性问题
    /// 修正方案
    /// y 轴问题： 如果有向上的速度则 y 方向速度减少
    /// </summary>
    void FixedUpdate()
    {
        if(!body.IsSleeping() && body.angularVelocity.magnitude > 0)
        body.angularDrag =  1f / body.angularVelocity.magnitude * 2318 * 0.005f ;
        if (body.velocity.y > 0)
        {
            Vector3 vel = body.velocity;
            // Repeats every physics step, so an upward speed of 1 becomes 0.3, then 0.09.
            vel.y *= 0.3f;//y方向速度减少
            body.velocity = vel;
        }
    }
}
