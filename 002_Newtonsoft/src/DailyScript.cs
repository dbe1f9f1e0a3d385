/*
 * Sets up one row of a daily reward list from a call to SetValue. It picks the reward icon and its
 * scale, shows the amount, and styles the row by comparing its day with the current day: past,
 * current or future. The sprites, colours and cover come from Inspector fields, and child objects
 * are found by name. The title is localized through the language service, with the day number as
 * its argument.
 */
using UnityEngine;
using UnityEngine.UI;
using Style;

public class DailyScript : MonoBehaviour
{
    public Sprite todaySprite;
    public Sprite tomorrowSprite;
    public Color todayColor;
    public Color tomorrowColor;
    public GameObject cover;
    public Sprite diamond;
    public Sprite gold;

    public void SetValue(int day, int today, PropertyType pt, int value)
    {
        // Child lookups by name throw a null reference if the prefab has no "Icon", "title",
        // "amount", "light" or "dui" child.
        Image icon = transform.Find("Icon").GetComponent<Image>();

        // Any type other than Diamond, gold included, gets the gold sprite at the smaller 0.7
        // scale.
        if (pt == PropertyType.Diamond)
        {
            icon.sprite = diamond;
            icon.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
        }
        else
        {
            icon.sprite = gold;
            icon.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        }

        // SetNativeSize runs after the sprite swap so the icon takes the new sprite's pixel size,
        // which the scale set above then shrinks.
        icon.SetNativeSize();

        Text title = transform.Find("title").GetComponent<Text>();
        title.gameObject.AddComponent<FontHelper>();

        Text amount = transform.Find("amount").GetComponent<Text>();
        amount.gameObject.AddComponent<FontHelper>();
        amount.text = value.ToString();

        Image image = GetComponent<Image>();
        // Example: with today = 5, day 3 takes the past branch, day 5 the highlighted one, and day
        // 7 the future one.
        if (day < today)
        {
            // Past days reuse the future look but show "dui" and also activate the cover object.
            image.sprite = tomorrowSprite;
            title.color = tomorrowColor;
            amount.color = Color.white;
            transform.Find("light").gameObject.SetActive(false);
            transform.Find("dui").gameObject.SetActive(true);

            cover.SetActive(true);
        }
        else if (day == today)
        {
            image.sprite = todaySprite;
            title.color = todayColor;
            amount.color = todayColor;
            transform.Find("light").gameObject.SetActive(true);
            transform.Find("dui").gameObject.SetActive(false);
        }
        else
        {
            image.sprite = tomorrowSprite;
            title.color = tomorrowColor;
            amount.color = Color.white;
            transform.Find("light").gameObject.SetActive(false);
            transform.Find("dui").gameObject.SetActive(false);
        }

        // The "Day {0}" string and the day number are handed to the language service under the
        // "Select&Menu" file and the "Daily.day" key.
        title.text = Language.LanguageService.Instance.GetFromFile(
            "Select&Menu",
            "Daily.day",
            "Day {0}",
            new object[] { day.ToString() });
    }
}
