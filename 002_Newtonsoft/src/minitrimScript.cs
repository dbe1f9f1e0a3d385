/*
 * Fine-tunes the aim by vertical drags on a wheel. Each drag step scrolls two wrapping images,
 * then rotates the aim direction, the camera and the cue around the cue ball by the same small
 * angle, and starts a tick sound unless one is already playing. A zero lastpos means no drag is in
 * progress; begin-drag sets it and end-drag clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class minitrimScript : MonoBehaviour
{
	public bool Enable = true;

	public GameObject im1;

	public GameObject im2;

	private float screenScale;

	private AudioClip tickClip;

	private bool playing;

	private Vector2 lastpos = Vector2.zero;

	private void Start()
	{
		// Converts screen pixels to a design height of 480, so the same finger travel gives the
		// same rotation on any screen.
		this.screenScale = Screen.height / 480f;
		this.tickClip = Resources.Load<AudioClip>("Audio/fine_tuning");
		EventTriggerListener.Get(base.gameObject).onDrag += new EventTriggerListener.VectorDelegate(this.OnOnDrag);
		EventTriggerListener.Get(base.gameObject).onBeginDrag += new EventTriggerListener.VectorDelegate(this.OnBeginDrag);
		EventTriggerListener.Get(base.gameObject).onEndDrag += new EventTriggerListener.VectorDelegate(this.OnEndDrag);
	}

	private void OnOnDrag(GameObject go, Vector2 pos)
	{
		if (this.lastpos != Vector2.zero && this.Enable)
		{
			Global.Drag = true;
			// Positive when the finger moves down; the images then shift down by the truncated
			// amount.
			float delta = (this.lastpos.y - pos.y) / this.screenScale;
			this.im1.transform.localPosition += new Vector3(0f, (int)(-delta), 0f);
			this.im2.transform.localPosition += new Vector3(0f, (int)(-delta), 0f);
			// The two images take turns: one that leaves the ±215 band jumps a full 430-unit
			// period to the other end, so the strip looks endless.
			if (this.im1.transform.localPosition.y >= 215f)
			{
				this.im1.transform.localPosition += new Vector3(0f, -430f, 0f);
			}
			if (this.im2.transform.localPosition.y >= 215f)
			{
				this.im2.transform.localPosition += new Vector3(0f, -430f, 0f);
			}
			if (this.im1.transform.localPosition.y <= -215f)
			{
				this.im1.transform.localPosition += new Vector3(0f, 430f, 0f);
			}
			if (this.im2.transform.localPosition.y <= -215f)
			{
				this.im2.transform.localPosition += new Vector3(0f, 430f, 0f);
			}
			// A 100-unit drag turns 0.5 degrees. The camera and cue turn by the same angle, so the
			// view stays lined up with the new aim.
			float angle = delta * 0.005f;
			PoolGameController.GameInstance.Aim(Quaternion.AngleAxis(angle, Vector3.up) * PoolGameController.GameInstance.strikeDirection, 0f);
			PoolGameController.GameInstance.mainCamera.transform.RotateAround(PoolGameController.GameInstance.cueBall.transform.position, Vector3.up, angle);
			PoolGameController.GameInstance.cue.transform.RotateAround(PoolGameController.GameInstance.cueBall.transform.position, Vector3.up, angle);
			PoolGameController.GameInstance.Cross();
			// The playing flag stays set for the clip's length, so the ticks never overlap.
			if (!this.playing)
			{
				base.StartCoroutine(this.PlaySound());
			}
		}
		// The position is recorded even while Enable is false, so re-enabling does not cause a
		// jump.
		this.lastpos = pos;
	}

	private IEnumerator PlaySound()
	{
		this.playing = true;
		AudioManager.Init.PlayOneShot(this.tickClip);
		yield return new WaitForSeconds(this.tickClip.length);
		this.playing = false;
		yield break;
	}

	private void OnBeginDrag(GameObject go, Vector2 pos)
	{
		this.lastpos = pos;
	}

	private void OnEndDrag(GameObject go, Vector2 pos)
	{
		Global.Drag = false;
		this.lastpos = Vector2.zero;
	}

	private void Update()
	{
	}
}
