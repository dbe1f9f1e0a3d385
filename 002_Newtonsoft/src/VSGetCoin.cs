/*
 * Shows a VS win payout. Win resets the display and starts Fly. After 0.3 seconds, Fly moves
 * vs_getCoin to the side chosen by leftWin, plays a coin sound and sends one ChipFly from
 * portrait2 to portrait1 when leftWin is true, otherwise the reverse. After 0.35 more seconds, it
 * counts TextWin up every 0.05 seconds and ends on "+" followed by the total.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class VSGetCoin :MonoBehaviour
{
    public Text TextWin;
    public GameObject ChipFlyPrefab;

    private int chipsCount = 0;
    private int showCount = 0;
    private ChipFly chipFly;

    public void Win(bool leftWin, int chipsCount)
    {
        // TextWin and the count are reset before the delayed coroutine starts, so a stale value
        // isn't shown during the 0.3 second wait and the count starts again from 0.
        gameObject.SetActive(true);
        TextWin.text = "0";
        showCount = 0;
        this.chipsCount = chipsCount;
        StartCoroutine(Fly(leftWin));  
    }

    IEnumerator Fly(bool leftWin)
    {
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.3f));

        //很不应该这样写，但是由于需要Y形飞现金，暂时写成这样
        if (leftWin)
        {
            transform.Find("vs_getCoin").transform.localPosition = new Vector3(-161.6f, -200, 0);
        }
        else
        {
            transform.Find("vs_getCoin").transform.localPosition = new Vector3(80f, -200, 0);
        }
        transform.Find("vs_getCoin").gameObject.SetActive(true);

        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/slot_coin"));
        Vector2 p0;
        Vector2 p2;
        if (leftWin)
        {
            p0 = transform.parent.Find("bg/portrait2").transform.position;
            p2 = transform.parent.Find("bg/portrait1").transform.position;
        }
        else
        {
            p0 = transform.parent.Find("bg/portrait1").transform.position;
            p2 = transform.parent.Find("bg/portrait2").transform.position;
        }
        // Control point height scales with screen width: 45 units above the midpoint at 480 pixels
        // wide, and 90 at 960.
        Vector2 p1 = (p0 + p2) * 0.5f + new Vector2(-10, 45 * Screen.width / 480f);
        GameObject go = Instantiate(ChipFlyPrefab);
        chipFly = go.GetComponent<ChipFly>();
        chipFly.propType = PropertyType.Gold;
        chipFly.start = new Rect(p0, Vector2.zero);
        chipFly.end = new Rect(p2, Vector2.zero);
        chipFly.p1 = new Rect(p1, new Vector2(20f, 30f));
        chipFly.Amount = 20;
        go.transform.SetParent(transform, false);

        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.35f));

        while (showCount < chipsCount)
        {
            // Example: chipsCount 50 gives a step of 2. TextWin shows 2 through 48, then 50 ends
            // the loop with "+50". A count of 0 leaves "0" showing.
            showCount += Mathf.Max(1, chipsCount / 18);
            if (showCount < chipsCount)
            {
                TextWin.text = (showCount).ToString();
                yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.05f));
            }
            else
            {
                TextWin.text = "+" + (chipsCount).ToString();
            }
        }
    }
}
