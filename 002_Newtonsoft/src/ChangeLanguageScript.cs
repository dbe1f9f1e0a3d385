/*
 * Language picker panel: while shown, it registers a back-key handler under "ChangeLanguage";
 * picking a language applies it, reloads content, saves it to game data and hides the panel.
 */
using UnityEngine;


public class ChangeLanguageScript : MonoBehaviour {


	public ChangeLanguageScript()
	{
	}


	public void Show()
	{
		gameObject.SetActive(true);

		BackKeyManager.Init.ReceiveDelegateArgsFunc("ChangeLanguage" , BackKeyPressed, false);
	}

	bool BackKeyPressed(string key)
	{
		// Removes the handler registered in Show under the same key, so it stays registered only
		// while the panel is visible.
		BackKeyManager.Init.RescindDelegate("ChangeLanguage");

		gameObject.SetActive(false);
		return false;
	}

	public void OnLanguageClick(string name)
	{
		CurrentLanguage.Language = name;

		Language.LanguageService.Instance.LoadContent();

		BackKeyManager.Init.RescindDelegate("ChangeLanguage");

		GameDataManager.GameData.Language = name;
		gameObject.SetActive(false);
	}

	public void OnBackClick()
	{
		BackKeyManager.Init.RescindDelegate("ChangeLanguage");

		gameObject.SetActive(false);
	}
}
