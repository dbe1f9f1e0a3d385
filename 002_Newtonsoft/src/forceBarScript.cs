/*
 * Turns a vertical drag on the power bar into a shot strength from 0 to 1, kept in the static
 * BarFillAmount. Begin-drag zeroes the fill, each drag step adds the finger's downward travel and
 * puts the game in the striking state, and end-drag either fires or cancels the shot and then
 * clears the fill. SetFill pushes the current fill to the bar image, the force label, the cue
 * marker and the cue's pull-back. Only the clearing of Global.Drag runs when Global.Strike is
 * false.
 */
using DG.Tweening;
using Language;
using UnityEngine;
using UnityEngine.UI;

public class forceBarScript : MonoBehaviour
{
	public Image bar;

	public Image cueBar;

	public Text text;

	public bool DragEnable = true;

	private Vector2 lastpos = Vector2.zero;

	private float screenScale;

	private float barHeight;

	public static float BarFillAmount { get; private set; }

	private void Awake()
	{
		// Awake copies the image's fill, and Start then overwrites it with 0.
		forceBarScript.BarFillAmount = this.bar.fillAmount;
	}

	private void Start()
	{
		forceBarScript.BarFillAmount = 0f;
		// Maps a design height of 520 to screen pixels; a 1040-pixel screen gives a scale of 2.
		this.screenScale = Screen.height / 520f;
		EventTriggerListener.Get(base.gameObject).onDrag += new EventTriggerListener.VectorDelegate(this.OnOnDrag);
		EventTriggerListener.Get(base.gameObject).onBeginDrag += new EventTriggerListener.VectorDelegate(this.onDown);
		EventTriggerListener.Get(base.gameObject).onEndDrag += new EventTriggerListener.VectorDelegate(this.OnEndDrag);
		// Bar height in screen pixels, so dragging the full length of the bar changes the fill by
		// exactly 1.
		this.barHeight = this.bar.rectTransform.rect.height * this.screenScale;
	}

	public void Reset()
	{
		// Moves the force label and sets its alignment to match the side the bar is on, as chosen
		// in the game settings.
		if (GameDataManager.GameData.PowerBarLeft)
		{
			this.text.transform.localPosition = new Vector3(63f, 139f, 0f);
			this.text.alignment = TextAnchor.MiddleLeft;
		}
		else
		{
			this.text.transform.localPosition = new Vector3(-49f, 139f, 0f);
			this.text.alignment = TextAnchor.MiddleRight;
		}
		forceBarScript.BarFillAmount = 0f;
		this.SetFill();
	}

	private void onDown(GameObject go, Vector2 pos)
	{
		if (Global.Strike)
		{
			forceBarScript.BarFillAmount = 0f;
			this.lastpos = pos;
		}
	}

	private void OnOnDrag(GameObject go, Vector2 pos)
	{
		if (Global.Strike)
		{
			// A zero lastpos means no begin-drag was recorded, so this event only stores the
			// position.
			if (this.lastpos == Vector2.zero)
			{
				this.lastpos = pos;
				return;
			}
			Global.Drag = true;
			// Screen y grows upward, so dragging down raises the fill: 50 pixels down on a
			// 200-pixel bar adds 0.25, and the next line clamps the result to 0..1.
			forceBarScript.BarFillAmount += -(pos.y - this.lastpos.y) / this.barHeight;
			forceBarScript.BarFillAmount = Mathf.Max(0f, Mathf.Min(forceBarScript.BarFillAmount, 1f));
			this.lastpos = pos;
			PoolGameController.GameInstance.currentState = new GameStates.StrikingState(PoolGameController.GameInstance);
			this.SetFill();
			PoolGameController.GameInstance.FreeBallFrame.SetActive(false);
		}
	}

	private void OnEndDrag(GameObject go, Vector2 pos)
	{
		Global.Drag = false;
		if (Global.Strike)
		{
			if (this.lastpos == Vector2.zero)
			{
				this.lastpos = pos;
				return;
			}
			forceBarScript.BarFillAmount += -(pos.y - this.lastpos.y) / this.barHeight;
			forceBarScript.BarFillAmount = Mathf.Max(0f, Mathf.Min(forceBarScript.BarFillAmount, 1f));
			this.lastpos = Vector2.zero;
			// A release below 0.08 counts as cancelled and returns to waiting for a strike. The
			// state is chosen before the fill is cleared below.
			if (forceBarScript.BarFillAmount < 0.08f)
			{
				PoolGameController.GameInstance.currentState = new GameStates.WaitingForStrikeState(PoolGameController.GameInstance, true);
			}
			else
			{
				PoolGameController.GameInstance.currentState = new GameStates.StrikeState(PoolGameController.GameInstance);
			}
			forceBarScript.BarFillAmount = 0f;
			this.SetFill();
			PoolGameController.GameInstance.FreeBallFrame.SetActive(false);
		}
	}

	private void SetFill()
	{
		this.bar.fillAmount = forceBarScript.BarFillAmount;
		float cueOffset = (Vector3.Distance(PoolGameController.GameInstance.cue.transform.position, PoolGameController.GameInstance.cueBall.transform.position) - 9.25f) / 4.75f;
		// The label shows the fill times Global.Force divided by ten, truncated. A fill of 0.5
		// with Force 300 shows 15, and a result of 0 hides the label.
		int displayForce = (int)(forceBarScript.BarFillAmount * Global.Force * 0.1f);
		if (displayForce > 0)
		{
			if (!this.text.gameObject.activeSelf)
			{
				this.text.gameObject.SetActive(true);
			}
			this.text.text = displayForce.ToString();
		}
		else if (this.text.gameObject.activeSelf)
		{
			this.text.gameObject.SetActive(false);
		}
		// The cue marker slides down by up to 230 units as the fill reaches 1.
		this.cueBar.transform.localPosition = new Vector3(0f, -forceBarScript.BarFillAmount * 230f, 0f);
		PoolGameController.GameInstance.cue.GetComponent<cueScript>().setDis(forceBarScript.BarFillAmount);
	}
}
