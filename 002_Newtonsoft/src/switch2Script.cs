/*
 * Two-option toggle: true shows Image1, makes Text1 white and gives Text2 the fixed color, and
 * false does the mirror image. Children are found by path on each call.
 */
using UnityEngine;
using UnityEngine.UI;

public class switch2Script : MonoBehaviour
{
	private void Start()
	{
	}

	public void SetState(bool left)
	{
		if (left)
		{
			base.transform.Find("Image1").GetComponent<Image>().enabled = true;
			base.transform.Find("Image2").GetComponent<Image>().enabled = false;
			base.transform.Find("Image1/Text1").GetComponent<Text>().color = Color.white;
			base.transform.Find("Image2/Text2").GetComponent<Text>().color = new Color(0.11328125f, 0.734375f, 0f);
		}
		else
		{
			base.transform.Find("Image1").GetComponent<Image>().enabled = false;
			base.transform.Find("Image2").GetComponent<Image>().enabled = true;
			base.transform.Find("Image1/Text1").GetComponent<Text>().color = new Color(0.11328125f, 0.734375f, 0f);
			base.transform.Find("Image2/Text2").GetComponent<Text>().color = Color.white;
		}
	}

	private void Update()
	{
	}
}
