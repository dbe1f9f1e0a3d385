/*
 * Plays a chip-handing animation. Handed shows the object, starts Fly and plays a coin sound. Fly
 * sends one ChipFly from each side image to the center image and waits 0.2 seconds. It then counts
 * both side texts down and the center text up every 0.05 seconds, and finally hides both sides.
 * The center shows twice the count because each side shows the same amount.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class HandedCoin : MonoBehaviour 
{
    public Text TextRight;
    public Text TextLeft;
    public Text TextHanded;
    public GameObject ChipFlyPrefab;

    private int chipsCount = 0;
    private int showCount = 0;
    private ChipFly chipFly;

    public void Handed(int chipsCount)
    {
        gameObject.SetActive(true);
        this.chipsCount=chipsCount;
        StartCoroutine(Fly());
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/slot_coin"));
    }

    IEnumerator Fly()
    {
        Vector2 p0 = transform.Find("Left/Image").transform.position;
        {
            GameObject go = Instantiate(ChipFlyPrefab);
            chipFly = go.GetComponent<ChipFly>();
            chipFly.propType = PropertyType.Gold;
            Vector2 p2 = Vector2.zero;
            chipFly.Amount = 100;
            p2 = transform.Find("Center/Image").transform.position;
            // Curve control point sits at the midpoint, raised 45 units and shifted 5 units in x.
            // The right-hand flight mirrors it with -5.
            Vector2 p1 = (p0 + p2) * 0.5f + new Vector2(5, 45);
            chipFly.start = new Rect(p0, Vector2.zero);
            chipFly.end = new Rect(p2, Vector2.zero);
            chipFly.p1 = new Rect(p1, new Vector2(30, 30));
            chipFly.Amount = 15;
            go.transform.SetParent(transform, false);
        }

        Vector2 p3 = transform.Find("Right/Image").transform.position;
        {
            GameObject go = Instantiate(ChipFlyPrefab);
            chipFly = go.GetComponent<ChipFly>();
            chipFly.propType = PropertyType.Gold;
            Vector2 p2 = Vector2.zero;
            chipFly.Amount = 100;
            p2 = transform.Find("Center/Image").transform.position;
            Vector2 p1 = (p3 + p2) * 0.5f + new Vector2(-5, 45);
            chipFly.start = new Rect(p3, Vector2.zero);
            chipFly.end = new Rect(p2, Vector2.zero);
            chipFly.p1 = new Rect(p1, new Vector2(30, 30));
            chipFly.Amount = 15;
            go.transform.SetParent(transform, false);
        }

        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.2f));

        // A chipsCount of 0 skips the loop, so no text is updated and both sides stay visible.
        while (showCount < chipsCount)
        {
            // Max(1, …) keeps the step at least 1 for counts under 15. Example: chipsCount 100
            // gives a step of 6. Sixteen updates show down to 4 on each side and up to 192 in the
            // center. The next step reaches 102, which hides the sides and sets the center to 200.
            showCount += Mathf.Max(1, chipsCount / 15);
            if (showCount < chipsCount)
            {
                TextLeft.text = (chipsCount - showCount).ToString();
                TextRight.text = (chipsCount - showCount).ToString();
                TextHanded.text = (showCount*2).ToString();
                yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.05f));
			}
            else 
            {
                transform.Find("Right").gameObject.SetActive(false);
                transform.Find("Left").gameObject.SetActive(false);
                TextHanded.text = (chipsCount*2).ToString();
            }
        }        
    }
}
