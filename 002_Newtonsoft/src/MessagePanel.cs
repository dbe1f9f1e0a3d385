/*
 * A dialog panel: Init finds its text labels, zeroes its rect offsets and resets rotation and
 * scale, and OnClick closes it, running CallBack first only for index 1.
 */
using UnityEngine;
using System;
using Language;

public class MessagePanel : MonoBehaviour
{
    [HideInInspector]
    public LanguageText Content = null, ButtonText = null;
    public Action CallBack = null;
    private void Start()
    {
    }

    /// <summary>
    /// The back key acts like button 0, closing the panel without running CallBack.
    /// </summary>
    private bool BackKeyPressed(string key)
    {
        OnClick(0);
        return false;
    }

    private void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate("MessagePanel");
    }

    private void Update()
    {

    }

    /// <summary>
    /// Must run before Content or ButtonText are used, since both stay null until it finds them.
    /// </summary>
    public void Init()
    {
        Content = transform.Find("bg/content").GetComponent<LanguageText>();
        ButtonText = transform.Find("bg/btn_stop/Text").GetComponent<LanguageText>();
        RectTransform rt = GetComponent<RectTransform>();
        rt.offsetMin = new Vector2(0, 0);
        rt.offsetMax = new Vector2(0, 0);
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    public void OnClick(int index)
    {
        AudioManager.Init.PlayBtnClick();
        switch (index)
        {
            case 0:
                Destroy(gameObject);
                break;
            case 1:
                if (CallBack != null)
                {
                    CallBack();
                }
                Destroy(gameObject);
                break;
            default:
                break;
        }
    }
}
