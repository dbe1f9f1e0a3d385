/*
 * Poses the cue stick relative to PoolGameController.GameInstance.cueBall. aimAt and VSAimAt place
 * the cue behind the ball at 9.25 + 4.75 × force and 3.5 units up, turn it toward the ball and
 * tilt it. setDis then trims the distance, and the controller's Aim and Cross run.
 */
using UnityEngine;

public class cueScript : MonoBehaviour {
	Vector3 newDirection;
	Vector3 verticalDirection;

	void Start () {
	
	}

	public void setDis(float force)
	{
        float distance = Vector3.Distance(transform.position, PoolGameController.GameInstance.cueBall.transform.position);
        // Inverts the placement formula. A distance of 14 gives (14 - 9.25) / 4.75 = 1, so force 1
        // moves nothing, while a distance of 9.25 with force 1 moves 4.75 units. The measured
        // distance includes the 3.5 lift, so it reads slightly above the placed force.
        float currentForce = (distance - 9.25f) / 4.75f;
        transform.Translate(Vector3.down * (force - currentForce) * 4.75f);

        //很不应该这样写，但是由于需要实时修改瞄准和力度没办法只能出此下策
        if (Global.Mode == GameMode.VS)
        {
            // In VS mode, every setDis call, including those made by aimAt and VSAimAt, reports
            // the force to the controller.
            PoolGameController.GameInstance.VSCueForce(force);
        }
	}

    /// <summary>
    /// 瞄准球杆
    /// </summary>
    /// <param name="target">目标点</param>
    /// <param name="force">力度</param>
    public void aimAt(Vector3 target, float force,bool ball=false){
		// Flattening the target to ball height keeps the aim direction horizontal and unit length.
		target.y = PoolGameController.GameInstance.cueBall.transform.position.y;
		newDirection = (target - PoolGameController.GameInstance.cueBall.transform.position).normalized;

		transform.position = PoolGameController.GameInstance.cueBall.transform.position +
            newDirection * -(9.25f + force * 4.75f) + new Vector3(0f, 3.5f, 0f);
		transform.LookAt(PoolGameController.GameInstance.cueBall.transform.position, new Vector3(0, -1, 0));

		// Horizontal perpendicular to the aim, used as the tilt axis. The direction must have a
		// nonzero x or z.
		verticalDirection = new Vector3(newDirection.z,0, - newDirection.x) / Mathf.Sqrt(Mathf.Pow(newDirection.x, 2) + Mathf.Pow(newDirection.z, 2));
		transform.RotateAround(transform.position, verticalDirection, -90f);
		setDis(force);
        PoolGameController.GameInstance.Aim(newDirection, force);
        PoolGameController.GameInstance.Cross();
    }

    /// <summary>
    /// VS模式下的aimat方法
    /// </summary>
	public void VSAimAt(Vector3 direction,float force)
	{
		transform.position = PoolGameController.GameInstance.cueBall.transform.position + direction * -(9.25f + force * 4.75f) + new Vector3(0f, 3.5f, 0f);
		transform.LookAt(PoolGameController.GameInstance.cueBall.transform.position, new Vector3(0, -1, 0));
		
		verticalDirection = new Vector3(direction.z, 0, -direction.x) / Mathf.Sqrt(Mathf.Pow(direction.x, 2) + Mathf.Pow(direction.z, 2));
		transform.RotateAround(transform.position, verticalDirection, -90f);
        setDis(force);
        PoolGameController.GameInstance.Aim(direction, force);
        PoolGameController.GameInstance.Cross();
	}
}
