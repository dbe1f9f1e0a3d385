/*
 * Sets this Image's sprite to Resources "Localization/" plus the current language name at start
 * and on every language change, and unsubscribes on destroy.
 */
using Language;
using UnityEngine;
using UnityEngine.UI;

public class languageIcon : MonoBehaviour
{
	private void Start()
	{
		this.OnChanged();
		LanguageService.Changed += this.OnChanged;
	}

	private void OnDestroy()
	{
		LanguageService.Changed -= this.OnChanged;
	}

	private void OnChanged()
	{
		base.transform.GetComponent<Image>().sprite = Resources.Load<Sprite>("Localization/" + LanguageService.Instance.Language.Name);
	}
}
