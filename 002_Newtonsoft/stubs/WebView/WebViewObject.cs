// Plain stand-in for the unity-webview plug-in's WebViewObject: prints what it is asked and shows nothing.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string msg);

    public void Init(Callback cb = null, bool transparent = false)
    {
        Debug.Log("WebView: init");
    }

    public void LoadURL(string url)
    {
        Debug.Log("WebView: load " + url);
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        Debug.Log("WebView: margins " + left + " " + top + " " + right + " " + bottom);
    }

    public void SetVisibility(bool v)
    {
        Debug.Log("WebView: visible " + v);
    }

    public void EvaluateJS(string js)
    {
        Debug.Log("WebView: run script");
    }
}
