/*
 * Sets up one level button from its public fields: it picks the chapter's background, then either
 * enables the button with its level number and earned stars or disables it behind the lock
 * overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBtnScript : MonoBehaviour {

    public int Package;         //关卡所在章节
    public int Level;           //关卡编号
    public int star;            //关卡收集的星星数（0，1，2，3）
    public bool unlock;         //关卡解锁情况
    public Sprite[] BtnBG;

    // Use this for initialization
    void Start ()
    {
        // BtnBG is indexed from chapter 1, so Package 1 uses BtnBG[0] and Package must not exceed
        // the array length.
        GetComponent<Image>().sprite = BtnBG[Package - 1];
        if (unlock)
        {
            GetComponent<Button>().enabled = true;
            transform.Find("Unlock").gameObject.SetActive(true);
            transform.Find("Unlock/Text").GetComponent<Text>().text = (Level).ToString();
            // Stars add up: a star value of 2 shows Star1 and Star2.
            if(star >= 1)
                transform.Find("Unlock/Star1").gameObject.SetActive(true);
            if (star >= 2)
                transform.Find("Unlock/Star2").gameObject.SetActive(true);
            if (star >= 3)
                transform.Find("Unlock/Star3").gameObject.SetActive(true);
            transform.Find("Lock").gameObject.SetActive(false);
        }
        else
        {
            GetComponent<Button>().enabled = false;
            transform.Find("Lock").gameObject.SetActive(true);
            transform.Find("Unlock").gameObject.SetActive(false);
        }

    }

    // Update is called once per frame
    void Update () {
	
	}		
}
