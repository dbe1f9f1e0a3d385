/*
 * Static wrapper that shows a web page over the game and passes messages from the page back as
 * events. Show creates one WebViewObject on the Initializer's game object the first time it runs,
 * applies margins, brings the Initializer and mask to the front, then loads the URL and, on some
 * platforms, injects a window.Unity.call bridge. Page messages reach ActionFromWeb, which either
 * closes the view or raises OnAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class WebView
{
  /// <summary>
  /// Starts with an empty handler, so raising the event never needs a null check.
  /// </summary>
  public static event Action OnClosed = delegate { };

  public static event Action<string, Dictionary<string, object>> OnAction = delegate { };

  /// <summary>
  /// Drops messages that have no Action key. The action "close" in any letter case closes the view.
  /// Params is passed on only if it is a dictionary; otherwise null is passed.
  /// </summary>
  private static void ActionFromWeb(string msg)
  {
    Dictionary<string, object> hash = MiniJsonExtensions.HashtableFromJson(msg);
    if (!hash.ContainsKey("Action"))
      return;
    string action = hash["Action"].ToString();
    if (action.ToLowerInvariant().Equals("close"))
      Close();
    else if (hash.ContainsKey("Params"))
      OnAction(action, hash["Params"] as Dictionary<string, object>);
    else
      OnAction(action, null);
  }

  private static WebViewObject _webViewObject;
  private static GameObject _mask;

  public static void Show(string url)
  {
    Show(url, Vector4.zero);
  }

  public static void Show(string url, Vector4 margin)
  {
    InitializeIfNeeded();

    // A zero vector keeps the current margins; otherwise each component is truncated to an int.
    if (!margin.Equals(Vector4.zero))
      _webViewObject.SetMargins((int)margin.x, (int)margin.y, (int)margin.z, (int)margin.w);
    _webViewObject.SetVisibility(true);

    UnityUtilities.Initializer.Instance.transform.SetAsLastSibling();
    UnityUtilities.Initializer.Instance.WebViewMask.SetActive(true);

    switch (Application.platform)
    {
      case RuntimePlatform.OSXEditor:
      case RuntimePlatform.OSXPlayer:
      case RuntimePlatform.IPhonePlayer:
      case RuntimePlatform.Android:
        _webViewObject.LoadURL(url);
        // Android gets no injected bridge; the other three platforms pass each message by loading
        // a unity: URL in a throwaway iframe.
        if (Application.platform != RuntimePlatform.Android)
        {
          _webViewObject.EvaluateJS("window.addEventListener('load', function() {" +
            "\twindow.Unity = {" +
            "\t\tcall:function(msg) {" +
            "\t\t\tvar iframe = document.createElement('IFRAME');" +
            "\t\t\tiframe.setAttribute('src', 'unity:' + msg);" +
            "\t\t\tdocument.documentElement.appendChild(iframe);" +
            "\t\t\tiframe.parentNode.removeChild(iframe);" +
            "\t\t\tiframe = null;" +
            "\t\t}" +
            "\t}" +
            "}, false);");
        }
        break;
      // Platforms not listed here show the view and mask but load no URL.
      case RuntimePlatform.OSXWebPlayer:
      case RuntimePlatform.WindowsWebPlayer:
        _webViewObject.LoadURL(url);
        _webViewObject.EvaluateJS("parent.$(function() {" +
          "\twindow.Unity = {" +
          "\t\tcall:function(msg) {" +
          "\t\t\tparent.unityWebView.sendMessage('WebViewObject', msg)" +
          "\t\t}" +
          "\t};" +
          "});");
        break;
    }
  }

  /// <summary>
  /// Show must have run first, because only InitializeIfNeeded creates _webViewObject. Closing
  /// loads about:blank before OnClosed fires.
  /// </summary>
  public static void Close()
  {
    _webViewObject.SetVisibility(false);
    UnityUtilities.Initializer.Instance.WebViewMask.SetActive(false);
    _webViewObject.LoadURL("about:blank");
    OnClosed();
  }

  /// <summary>
  /// Creates the component once and registers ActionFromWeb as its message callback; later calls
  /// reuse it.
  /// </summary>
  private static void InitializeIfNeeded()
  {
    if (_webViewObject == null)
    {
      _webViewObject = UnityUtilities.Initializer.Instance.gameObject.AddComponent<WebViewObject>();
      _webViewObject.Init(ActionFromWeb, true);
    }
  }
}
