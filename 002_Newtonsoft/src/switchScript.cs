/*
 * Does nothing if the state already matches. Otherwise it shows sprite 0 for on or sprite 1 for
 * off and moves Point to x 17.8 or -17, tweened over 0.25 seconds when anim is true.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class switchScript : MonoBehaviour
{
	public bool On;

	public Sprite[] OnOffSprite;

	private void Start()
	{
	}

	public void SetState(bool on_off, bool anim = false)
	{
		if (this.On != on_off)
		{
			this.On = on_off;
			base.GetComponent<Image>().sprite = ((!on_off) ? this.OnOffSprite[1] : this.OnOffSprite[0]);
			if (anim)
			{
				base.transform.Find("Point").DOLocalMoveX((!on_off) ? -17f : 17.8f, 0.25f, false);
			}
			else
			{
				base.transform.Find("Point").localPosition = ((!on_off) ? new Vector3(-17f, 0f, 0f) : new Vector3(17.8f, 0f, 0f));
			}
		}
	}

	private void Update()
	{
	}
}
