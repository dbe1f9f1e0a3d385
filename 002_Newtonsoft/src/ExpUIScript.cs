/*
 * Shows the player's level and an experience bar fill. Gains animate upward in Update, and drops
 * or equal values apply at once. SetValue needs Start to have cached the bar and text first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpUIScript : MonoBehaviour
{
    Image expBar;
    Text LevelText;

    float targetBarFill = 0;
    bool updateBar = false;

    void Start()
    {
        expBar = transform.Find("bar").GetComponent<Image>();
        LevelText = transform.Find("star/Text").GetComponent<Text>();
    }

    public void SetValue(int level, float barFill)
    {
        LevelText.text = level.ToString();
        // Example: going from 0.2 to 0.8 grows at one fill unit per second, which takes about 0.6
        // seconds.
        if(barFill > expBar.fillAmount)
        {
            targetBarFill = barFill;
            updateBar = true;
        }
        else
        {
            targetBarFill = barFill;
            expBar.fillAmount = targetBarFill;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(updateBar)
        {
            expBar.fillAmount += Time.deltaTime;
            if(expBar.fillAmount >= targetBarFill)
            {
                expBar.fillAmount = targetBarFill;
                updateBar = false;
            }
        }
        
    }
}
