/*
 * Shows one achievement toast: it sets the localized title and fades text, background and icon in
 * over 0.5 s, then fades them out after a 2 s delay. It destroys the object when the icon fade
 * ends, and SetUpdate(true) lets the tweens run while time is paused.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AchieveMsgScript : MonoBehaviour {
	public AchieveType AchieveType;

	// Use this for initialization
	void Start () {
        Text text = transform.Find("Text").GetComponent<Text>();
        Image image = this.GetComponent<Image>();
        Image icon = transform.Find("Icon").GetComponent<Image>();

        text.text = Language.LanguageService.Instance.GetFromFile("Achieve", AchieveType.ToString() + ".Title");

        text.DOFade(1.0f, 0.5f).SetUpdate(true);
        image.DOFade(1.0f, 0.5f).SetUpdate(true);
        icon.DOFade(1.0f, 0.5f).SetUpdate(true);


        text.DOFade(0.0f, 0.5f).SetUpdate(true).SetDelay(2.0f);
        image.DOFade(0.0f, 0.5f).SetUpdate(true).SetDelay(2.0f);
        icon.DOFade(0.0f, 0.5f).SetUpdate(true).SetDelay(2.0f)
			.OnComplete(()=>
				{
					Destroy(this.gameObject);
			});
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
