/*
 * Lets the player choose where the cue hits the ball by dragging inside a circular panel. The
 * touch is held within a radius of 90 design units, the point and a small mirrored marker move to
 * it, and the offset from the panel center is stored in the static sideValue. Ending a drag or
 * clicking the close button hides the panel and clears Global.Pause.
 */
using System.Collections.Generic;
using UnityEngine;

public class sideBtnScript : MonoBehaviour
{
	public GameObject SmallPoint;

	public static Vector2 sideValue;

	private GameObject point;

	private CueBallScript cueBallScript;

	private float screenScale;

	private static Dictionary<string, int> mv;

	private void Start()
	{
		this.screenScale = Screen.height / 480f;
		EventTriggerListener.Get(base.gameObject).onBeginDrag += new EventTriggerListener.VectorDelegate(this.OnBeginDrag);
		EventTriggerListener.Get(base.gameObject).onDrag += new EventTriggerListener.VectorDelegate(this.OnOnDrag);
		this.point = base.transform.Find("ball/point").gameObject;
		this.cueBallScript = PoolGameController.GameInstance.cueBall.GetComponent<CueBallScript>();
		EventTriggerListener.Get(base.gameObject).onEndDrag += new EventTriggerListener.VectorDelegate(this.OnDragEnd);
		// The panel wires its events and then hides itself until it is activated.
		base.gameObject.SetActive(false);
		base.gameObject.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Centers the point and clears both the published offset and the cue ball's sidepos.
	/// </summary>
	public void Reset()
	{
		sideBtnScript.sideValue = Vector2.zero;
		this.cueBallScript.sidepos = Vector3.zero;
		this.point.transform.position = base.transform.position;
		this.SmallPoint.transform.localPosition = this.point.transform.localPosition;
	}

	private void OnBeginDrag(GameObject go, Vector2 pos)
	{
		this.setSide(pos);
	}

	private void OnDragEnd(GameObject go, Vector2 pos)
	{
		Global.Pause = false;
		base.gameObject.SetActive(false);
	}

	private void OnOnDrag(GameObject go, Vector2 pos)
	{
		this.setSide(pos);
	}

	public void OnClick(string btnName)
	{
		if (btnName != null && btnName == "btn_closeSide")
		{
			Global.Pause = false;
			base.gameObject.SetActive(false);
		}
	}

	private void setSide(Vector2 pos)
	{
		Vector3 touchPos = new Vector3(pos.x, pos.y, 0f);
		float distance = Vector2.Distance(pos, base.transform.position);
		if (distance > 90f * this.screenScale)
		{
			// A touch outside the circle is pulled back along the line to the center onto the
			// edge. With a scale of 1, a touch 180 pixels away lands halfway, 90 pixels out.
			pos = base.transform.position + (touchPos - base.transform.position) * (90f * this.screenScale) / distance;
		}
		this.point.transform.position = pos;
		this.SmallPoint.transform.localPosition = this.point.transform.localPosition;
		// The offset is in screen pixels and is not normalized, so its length is at most 90 times
		// screenScale.
		sideBtnScript.sideValue = pos - base.transform.position.IgnoreZAxis();
	}

	private void Update()
	{
	}
}
