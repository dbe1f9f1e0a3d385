/*
 * Gathers app-wide helpers behind one lazily created instance: store and support actions, button
 * sprite swapping, small vector math, animator state checks, a real-time wait coroutine, sprite
 * creation, UI hit testing and MD5 hashing. The methods share no state beyond that instance and
 * can be called in any order. Feedback pulls account fields from GameDataManager and device
 * details from PackageManager, formats them under localized labels, and hands the result to
 * PackageManager.ContactUs as the message body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityUtilities;
using UWPUnityUtilities;

public class GameHelper
{
    static GameHelper init;
    /// <summary>
    /// The private constructor forces every caller through Init, which builds the instance on first
    /// access and returns that same object afterwards.
    /// </summary>
    GameHelper()
    {
    }

    public static GameHelper Init
    {
        get
        {
            if (init == null)
            {
                init = new GameHelper();
            }
            return init;
        }
    }

    public void OpenMoregameURL()
    {
        Application.OpenURL("http://www.games-portal.example/moregames/?b=1642");
    }

    public void Feedback()
    {
		var title = string.Format("8 Ball Pool: Billiards Games {0}", Language.LanguageService.Instance.GetFromFile("Support", "e_support", "Support"));
        // Placeholders run from {0} to {17} and must line up with the argument list below. The
        // phone line packs model, OS version, software version and
        // SystemInfo.deviceUniqueIdentifier into one dash-joined value after the literal
        // "Android-".
        var comment = string.Format ("\n" +
            "------{0}-------\n" +
            "{1} : {2} \n" +
            "{3} : {4} \n" +
            "{5} : {6} \n" +
            "{7} : {8} \n" +
            "{9} : Android-{10}-{11}-{12}-{13} \n" +
            "{14} : {15} \n" +
            "{16} : {17} \n",
            Language.LanguageService.Instance.GetFromFile("Support", "e_title", "PLEASE DO NOT DELETE THE FOLLOWING"),
            Language.LanguageService.Instance.GetFromFile("Support", "e_version", "Version"),
            PackageManager.GetAppVersion (),
            "UId",  string.IsNullOrEmpty(GameDataManager.GameData.UId) ? string.Empty : GameDataManager.GameData.UId,
            Language.LanguageService.Instance.GetFromFile("Support", "e_fb", "FB Account"), string.IsNullOrEmpty(GameDataManager.GameData.Email) ? string.Empty : GameDataManager.GameData.Email,
            Language.LanguageService.Instance.GetFromFile("Support", "e_dataid", "Data ID"), string.IsNullOrEmpty(GameDataManager.GameData.DataID) ? string.Empty : GameDataManager.GameData.DataID,            
            Language.LanguageService.Instance.GetFromFile("Support", "e_phone", "Phone"), PackageManager.GetAndroidOSModel(), PackageManager.GetAndroidOSVersion(), PackageManager.GetDeviceSoftwareVersion(), SystemInfo.deviceUniqueIdentifier,
            Language.LanguageService.Instance.GetFromFile("Support", "e_region", "Region"), PackageManager.GetCountry(), 
            Language.LanguageService.Instance.GetFromFile("Support", "e_lang", "Language"), CurrentLanguage.Language);
        PackageManager.ContactUs ("feedback@billiards-support.example", title, comment);
    }


    public void Review()
    {
        // The analytics event is sent before the rating flow opens, so it is logged even if the
        // user then backs out.
        AnalyticsManager.Instance.CustomEvent("Rate", new Dictionary<string, object>() {{"Impression", "Great"}});
        PackageManager.RateUs();
    }

    public void Vibrate() {
    }

    public UnityEngine.UI.SpriteState GetPressedSprite(Sprite sprite)
    {
        // Only pressedSprite is set, so assigning this to a button's spriteState also clears its
        // highlighted, selected and disabled sprites.
        return new UnityEngine.UI.SpriteState()
        {
            pressedSprite = sprite
        };
    }

    public void SetToggleButton(UnityEngine.UI.Button btn, Sprite nor, Sprite nor_on,  Sprite prs, Sprite prs_on, bool isopen)
    {
        // When isopen is true the button shows nor and presses to nor_on; when false it shows prs
        // and presses to prs_on.
        if (isopen)
        {
            btn.image.sprite = nor;
            btn.spriteState = GetPressedSprite(nor_on);
        }
        else
        {
            btn.image.sprite = prs;
            btn.spriteState = GetPressedSprite(prs_on);
        }
    }

    public bool IsValid(GameObject go)
    {
        return go != null && go.activeSelf;
    }

    public Vector3 VectorMultiply(Vector3 orig, Vector3 factor)
    {
        return new Vector3(orig.x * factor.x, orig.y * factor.y, orig.z * factor.z);
    }

    public Vector2 ToVector2(Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }

    /// <summary>
    /// Each axis is checked against max before min, so if min exceeds max on an axis, min wins.
    /// Example: value (5, -2), min (0, 0), max (3, 3) gives (3, 0).
    /// </summary>
    public Vector2 Clamp(Vector2 value1, Vector2 min, Vector2 max)
    {
        Vector2 vector;
        float x = value1.x;
        x = (x > max.x) ? max.x : x;
        x = (x < min.x) ? min.x : x;
        float y = value1.y;
        y = (y > max.y) ? max.y : y;
        y = (y < min.y) ? min.y : y;
        vector.x = x;
        vector.y = y;
        return vector;
    }



    public bool IsLastFrame(string stateName, Animator am, int count = 1)
    {
        
        var animatorState = am.GetCurrentAnimatorStateInfo(0);
        // Only layer 0 is checked. normalizedTime grows by 1 per completed pass, so count = 1
        // means one full play and count = 2 means two loops.
        return animatorState.IsName(stateName) && animatorState.normalizedTime >= count;
    }

    public bool IsAnimatorClip(string stateName, Animator am)
    {
       
        return am.GetCurrentAnimatorStateInfo(0).IsName(stateName);
    }

    public IEnumerator WaitForRealSeconds(float time)
    {
        // realtimeSinceStartup ignores Time.timeScale, so the wait still ends while the game is
        // paused. A time of zero or less ends without yielding once.
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }


    public UnityEngine.Sprite CreateSprite(Texture2D texture)
    {
        // The rect covers the whole texture and the pivot is its centre.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    public UnityEngine.Sprite CreateSprite(UnityEngine.Object obj)
    {
        // A non-texture object becomes null through the as-cast, and the other overload then
        // throws when it reads texture.width.
        return CreateSprite(obj as Texture2D);
    }

    public bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
    {
        UnityEngine.EventSystems.PointerEventData data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        data.position = screenPosition;
        // Only this canvas is tested, and it must carry a GraphicRaycaster or the Raycast call
        // throws. Any graphic hit at the point returns true.
        UnityEngine.UI.GraphicRaycaster raycaster = canvas.gameObject.GetComponent<UnityEngine.UI.GraphicRaycaster>();
        List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();
        raycaster.Raycast(data, results);
        return results.Count > 0;
    }

    public byte[] GetMD5(byte[] bytesToSave)
    {
		// The using block disposes the hasher, and the returned hash is always 16 bytes.
		using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
        {
            return md5.ComputeHash(bytesToSave);
        }
    }
}
