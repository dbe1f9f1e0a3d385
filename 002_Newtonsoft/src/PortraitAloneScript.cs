/*
 * Counts play time up from zero each frame into minute and second labels, while Start shows the
 * stored best time or hides its panel when none exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class PortraitAloneScript : MonoBehaviour {

    public float time;

    private Text mm;
    private Text ss;

    // Use this for initialization
    void Start () {
        time = 0;
        mm = transform.Find("Time/MM/Text").GetComponent<Text>();
        ss = transform.Find("Time/SS/Text").GetComponent<Text>();

        // float.MaxValue means no best time has been stored yet.
        if (GameDataManager.GameData.BestTime_Alone == float.MaxValue)
        {
            transform.Find("Timebg").gameObject.SetActive(false);
        }
        else
        {
            // Minutes and seconds are truncated separately, so a best time of 125.7 seconds shows
            // as "02:05".
            transform.Find("Timebg/Time").GetComponent<Text>().text = ((int)(GameDataManager.GameData.BestTime_Alone/60.0f)).ToString("00") + ":" + ((int)(GameDataManager.GameData.BestTime_Alone % 60.0f)).ToString("00");
        }
        
    }

    // Update is called once per frame
    void Update () {
        time += Time.deltaTime;
        mm.text = ((int)(time / 60.0f)).ToString("00");
        ss.text = ((int)(time % 60.0f)).ToString("00");
    }
}
