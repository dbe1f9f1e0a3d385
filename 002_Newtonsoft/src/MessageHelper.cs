/*
 * Shows short toast messages that fade out and destroy themselves. Awake stores the latest
 * instance in a static property; both ShowMessage overloads end in refreshUI, the second after
 * looking up localized text. Center toasts stack downward, and the counters reset only when no
 * toast remains.
 */
using DG.Tweening;
using Language;
using UnityEngine;
using UnityEngine.UI;

public class MessageHelper : MonoBehaviour
{
    public enum MessageAnchor
    {
        Center,
        BottomRight
    }

    public static MessageHelper Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public GameObject messageUI_C, messageUI_B;
    private int centercount, bottomcount;


    public void ShowMessage(string message, MessageAnchor ma)
    {
        refreshUI(ma, message);
    }
    public void ShowMessage(string groupId, string key, string fallback, MessageAnchor ma, params object[] args)
    {
        refreshUI(ma, LanguageService.Instance.GetFromFile(groupId, key, fallback, args));
    }

    private void refreshUI(MessageAnchor ma, string msgstr)
    {
        if (transform.childCount == 0)
        {
            centercount = bottomcount = 0;
        }
        GameObject msg_go;
        switch (ma)
        {
            case MessageAnchor.BottomRight:
                msg_go = Instantiate(messageUI_B);
                msg_go.transform.SetParent(transform, false);
                RectTransform rt = msg_go.GetComponent<RectTransform>();
                rt.anchorMax = new Vector2(0.5f, 0.0f);
                rt.anchorMin = new Vector2(0.5f, 0.0f);
                // Bottom toasts are pinned to bottom center, 173 right and 21 up, and all use that
                // same spot.
                rt.anchoredPosition = new Vector2(173, 21);
                break;
            case MessageAnchor.Center:
            default:
                msg_go = Instantiate(messageUI_C);
                msg_go.transform.SetParent(transform, false);
                // Each center toast sits 45 units below the last; with two still shown, the third
                // goes to y = -90.
                msg_go.transform.localPosition = new Vector3(0, -45 * centercount, 0);
                break;
        }
        var bg = msg_go.GetComponent<Image>();
        var text = msg_go.transform.Find("Msg").GetComponent<Text>();
        text.text = msgstr;
        bg.DOKill();
        text.color = Color.white;
        bg.color = Color.white;
        if (ma == MessageAnchor.Center)
        {
            centercount++;
        }
        else
        {
            bottomcount++;
        }
        // Both fades wait 2 seconds, last 0.5 seconds and ignore the time scale, so toasts still
        // fade while paused; destruction follows the background fade.
        text.DOFade(0, 0.5f).SetDelay(2).SetUpdate(true);
        bg.DOFade(0, 0.5f).SetDelay(2).SetUpdate(true).OnComplete(() => { Destroy(msg_go); });
    }
}
