using UnityEngine;

public class PaytableScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.Slot.SlotItem.Count; i++)
        {
            // Each slot item's payout multiplier is written under the object named by its Bonus
            // value, so a missing cutline object makes this throw.
            transform.Find("bg/cutline_" + XmlConfigManager.Init._XmlConfig.Slot.SlotItem[i].Bonus + "/text_m").GetComponent<UnityEngine.UI.Text>().text = "X" + XmlConfigManager.Init._XmlConfig.Slot.SlotItem[i].Amount;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
