using Language;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The reward video's info box: state 3 says no video is ready, state 4 that today's views are used up.
/// </summary>
public class ADCMsgBoxScript : MonoBehaviour
{
    public void InitUI(int state)
    {
        transform.Find("Text").GetComponent<Text>().text = LanguageService.Instance.GetFromFile("AD", state == 3 ? "NoVideo" : "Uplimit");
    }
}
