/*
 * Spawns a copy of the star at a random point within the "img" child's area every 0.5 to 0.7
 * seconds and destroys each copy after 1.5 seconds. The spawn timer uses unscaled time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class starScript : MonoBehaviour
{
	public GameObject star;

	private Vector2 size;

	private float time;

	private void Start()
	{
		this.size = base.transform.Find("img").GetComponent<RectTransform>().sizeDelta;
	}

	private IEnumerator createStar()
	{
		GameObject go = UnityEngine.Object.Instantiate<GameObject>(this.star);
		go.transform.SetParent(base.transform, false);
		go.transform.localPosition = new Vector3(UnityEngine.Random.Range(-this.size.x / 2f, this.size.x / 2f), UnityEngine.Random.Range(-this.size.y / 2f, this.size.y / 2f), 0f);
		yield return base.StartCoroutine(GameHelper.Init.WaitForRealSeconds(1.5f));
		UnityEngine.Object.Destroy(go);
		yield break;
	}

	private void Update()
	{
		// The timer starts at 0, so the first star appears on the first frame.
		this.time -= Time.unscaledDeltaTime;
		if (this.time <= 0f)
		{
			base.StartCoroutine(this.createStar());
			this.time = UnityEngine.Random.Range(0.5f, 0.7f);
		}
	}
}
