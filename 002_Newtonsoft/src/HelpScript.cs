/*
 * Shows localized help pages one at a time. Each text's three-character prefix sizes the panel,
 * and the next button cycles through the pages. Start sets the pause flags and registers a
 * back-key handler, and OnDestroy undoes both, so closing by button or back key goes through
 * destroying the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Paged help pop-up. It pauses the game and, outside solo practice and VS modes, also
/// freezes time until it is closed.
/// </summary>
public class HelpScript : MonoBehaviour {

	public float alpha=0.47f;
	public string arg=string.Empty;
	public  List<string> textKey;
	/// <summary>
	/// Index into textKey of the page shown; it wraps to 0 after the last page.
	/// </summary>
	public  int current=0;
	private string backKey;

	void Start () {

		Global.Pause = true;
		show ();

        if (Global.Mode != GameMode.one_person_practice && Global.Mode != GameMode.VS)
		{
            Time.timeScale = 0;
		}

		// The returned key is kept so OnDestroy can rescind exactly this handler.
		backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc (null, BackKeyPressed, false);

		// SetUpdate(true) makes the fade ignore timeScale, so it still plays when Start has set
		// time to 0.
		transform.Find ("Panel").GetComponent<Image> ().DOColor (new Color (0, 0, 0, 0.2f), 0.75f).SetUpdate (true);

		transform.Find("bg").GetComponent<Image>().color = new Color(1,1,1,alpha);
	}


	bool BackKeyPressed(string key)
	{
		Destroy (gameObject);
		return false;
	}


	void OnDestroy()
	{
		// Resets timeScale to 1 even in the modes where Start left it unchanged.
		Time.timeScale = 1;
		Global.Pause = false;

		BackKeyManager.Init.RescindDelegate (backKey);
	}

	void show(){

		if (textKey.Count > 0) {

			string helpText = Language.LanguageService.Instance.GetFromFile ("Help", textKey [current], string.Empty, arg);
			// Each help text starts with a size tag such as "[2]" that picks the panel size. An
			// unrecognised tag leaves the size unchanged, and a text shorter than three characters
			// makes Substring throw.
			string size = helpText.Substring (0, 3);
		
			helpText = helpText.Substring (3, helpText.Length-3);
			
			transform.Find ("bg/Text").GetComponent<Text> ().text = helpText;

			RectTransform rt =  transform.Find ("bg").GetComponent<RectTransform> ();

			switch (size) {
			case "[1]":
				rt.sizeDelta = new Vector2 (380, 200);
				break;
			case "[2]":
				rt.sizeDelta = new Vector2 (380, 250);
				break;
			case "[3]":
				rt.sizeDelta = new Vector2 (480, 320);
				break;
			case "[4]":
				rt.sizeDelta = new Vector2 (480, 350);
				break;
			}

		


			RectTransform  rectClose = transform.Find ("bg/btn_close").GetComponent<RectTransform> ();

			// The next button appears only with more than one page, and the close button then
			// shifts from x = 0 to x = -60.
			if(textKey.Count>1){
				transform.Find ("bg/btn_next").gameObject.SetActive(true);
				rectClose.anchoredPosition = new Vector3(-60, 29, 0);

			}else{
				transform.Find ("bg/btn_next").gameObject.SetActive(false);
				rectClose.anchoredPosition = new Vector3(0, 29, 0);
			}
		}
		
	}

	public void OnClick(string name)
	{
		switch (name) {
		case "btn_close":
			Destroy (gameObject);
			break;
		case "btn_next":
			current++;
			if(current>=textKey.Count){
				current=0;
			}
			show();
			break;

			
		}
	}
}
