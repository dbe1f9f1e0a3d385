/*
 * Runs a rewarded-video button: the button shakes and a shine spins while a video is playable and
 * today's play count is under UpperLimit. Pupup pauses the game and either plays the ad or opens a
 * message box saying why it can't. When the ad finishes, time resumes, the reward is credited
 * through ADFinished if PopupMsgBox was set, and the result goes to the callback stored by PlayAD.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System;

public class ADScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static ADScript Init;
    public VungleReward Effect;
    public GameObject Go_MsgBox;
    public GameObject shine;
    public Sprite sp_Diamond;
    public Sprite sp_Coin;
    private GameObject Go_MsgBox_Clone;
    private int currencyAwarded;
	private AchieveRewardType currencyName;

	[HideInInspector]
	public int UpperLimit = 100;
	private bool btn_enable = true;
	
    /// <summary>
    /// Message-box state read by PlayBtn_Released: 0 when Pupup launches an ad, 2 after a rewarded
    /// finish, 3 when no video is playable, 4 when the cap is reached.
    /// </summary>
    private int uistate;
	private System.Action<bool> FinishCallback;
	private bool PopupMsgBox;
	
	private void Awake()
	{
		Init = this;
	}

    // Use this for initialization
    void Start()
    {
		UpperLimit = XmlConfigManager.Init._XmlConfig.Common.AD_Uplimit;
		// Applies the current playability once, since otherwise the handler runs only when the
		// event fires.
		Vungle_adPlayableEvent(VungleScript.VideoPlayable);
		
		RegisterEvent();
    }

	private void RegisterEvent()
	{
        VungleScript.onAdFinishedEvent += Vungle_onAdFinishedEvent;
		VungleScript.adPlayableEvent += Vungle_adPlayableEvent;
	}
	
	private void Vungle_adPlayableEvent(bool enable)
	{
        if (GameDataManager.GameData.ADCPlayCount >= UpperLimit)
        {
            shine.SetActive(false);
        }
        else if (enable)
        {
            transform.DOShakeScale(1.25f, 0.35f, 10, 90f).SetUpdate(true);
            shine.SetActive(true);
        }
        else
        {
            shine.SetActive(false);
        }
	}
	
	private void Vungle_onAdFinishedEvent(bool result)
	{
        // Undoes the pause set by Pupup. While Global.ShowShop is true nothing else runs, so
        // neither the reward nor the callback happens.
        Time.timeScale = 1;
        if (!Global.ShowShop)
        {
            if (result && PopupMsgBox)
            {
                ADFinished();
            }

            if (FinishCallback != null)
                FinishCallback(result);
        }
	}

    private void CancelEvent()
    {
        VungleScript.onAdFinishedEvent -= Vungle_onAdFinishedEvent;
        VungleScript.adPlayableEvent -= Vungle_adPlayableEvent;
    }

    private void ADFinished()
    {
        // The null check stops a second finish in the same flow from opening another box. The box
        // is created and the reward computed, and uistate 2 then makes PlayBtn_Released credit the
        // reward at once and destroy the box again.
        if (Go_MsgBox_Clone == null)
		{
			GameObject cvs_Main = GameObject.Find("cvs_Main");
			Go_MsgBox_Clone = Instantiate(Go_MsgBox);
            Go_MsgBox_Clone.transform.SetParent(cvs_Main.transform, false);
            Go_MsgBox_Clone.SetActive(true);

            CalculateNextReward(out currencyName, out currencyAwarded);
            uistate = 2;
            PlayBtn_Released();

            Global.CheckAchieve(AchieveType.LoveMovie, AchieveValueType.accumulative, 1);
        }
    }

	/// <summary>
	/// Same finish logic as the event handler, but it neither restores timeScale nor checks
	/// Global.ShowShop.
	/// </summary>
	public void UpdateCurrencyText(bool success, string a, int b)
    {
        Debug.Log("OnV4VCResult WAS JUST TRIGGERED.");

        Debug.Log("Was Successful: " + success);
        Debug.Log("--------------------------------");

        if (success && PopupMsgBox)
        {
            ADFinished();
        }
		
		if (FinishCallback != null)
             FinishCallback(success);
    }

    /// <summary>
    /// Always a coin reward of the configured AD_Coin amount.
    /// </summary>
    private void CalculateNextReward(out AchieveRewardType reward, out int amount)
    {
        reward = AchieveRewardType.Coin;
        amount = XmlConfigManager.Init._XmlConfig.Common.AD_Coin;
    }
	
	public void Exit()
	{
		if (btn_enable)
		{
	        // A pending award is credited; with none, the box just closes and time resumes. A
	        // negative amount does nothing.
	        if (currencyAwarded > 0)
	        {
	           RewardAndExit(currencyName);
	        }
	        else if (currencyAwarded == 0)
	        {
	            Time.timeScale = 1;
	            Destroy(Go_MsgBox_Clone);
	        }			
		}
	}
	
	/// <summary>
	/// btn_enable is cleared during the work, so Exit and PlayBtn_Released ignore clicks until it
	/// ends. The amount is added to ADCDiamond whatever reward type is passed, and zeroing it
	/// afterwards stops Exit from crediting twice.
	/// </summary>
	private void RewardAndExit(AchieveRewardType reward)
	{
        Time.timeScale = 1;

        btn_enable = false;
        VungleReward effect = Instantiate(Effect);
        GameObject cvs_Main = GameObject.Find("cvs_Main");
        effect.transform.SetParent(cvs_Main.transform);
        effect.Init();
        GameDataManager.GameData.ADCPlayCount++;
        GameDataManager.GameData.ADCLastTime = TimeManager.Init.Now();

        GameDataManager.GameData.ADCDiamond += currencyAwarded;

        Destroy(Go_MsgBox_Clone);
        currencyAwarded = 0;
        btn_enable = true;
	}
	
    private bool IsNewDay()
    {
        return TimeManager.Init.Now().Date != GameDataManager.GameData.ADCLastTime.Date;
    }
	
    public void Pupup()
    {

        // Does nothing while a box is already open. Example with UpperLimit 100: a count of 100
        // from today shows box state 4; a count of 5 with a playable video launches the ad and
        // unpauses at once; any other case shows state 3.
        if (Go_MsgBox_Clone == null)
        {
            Time.timeScale = 0;

            // Resets the daily count before it is compared with the cap.
            if (IsNewDay())
                GameDataManager.GameData.ADCPlayCount = 0;

            if (GameDataManager.GameData.ADCPlayCount >= UpperLimit)
            {
                uistate = 4;
                shine.SetActive(false);
            }
            else if (GameDataManager.GameData.ADCPlayCount < UpperLimit && VungleScript.VideoPlayable)
            {
                uistate = 0;
                PlayAD(null, true);

				if (Go_MsgBox_Clone != null)
				{
                    Destroy(Go_MsgBox_Clone);
				}
                Time.timeScale = 1;
            }
            else
            {
                uistate = 3;
            }

            if (uistate == 3 || uistate == 4)
            {
				Go_MsgBox_Clone = Instantiate(Go_MsgBox);
                GameObject cvs_Main = GameObject.Find("cvs_Main");
                Go_MsgBox_Clone.transform.SetParent(cvs_Main.transform, false);
                Go_MsgBox_Clone.SetActive(true);

                Go_MsgBox_Clone.GetComponent<ADCMsgBoxScript>().InitUI(uistate);
            }
        }
    }

    void OnDestroy()
    {
        CancelEvent();
    }

	/// <summary>
	/// Each call replaces the callback and flag that the finish handlers read.
	/// </summary>
	public void PlayAD(System.Action<bool> finishCallback, bool popupMsgBox)
	{
		FinishCallback = finishCallback;
		PopupMsgBox = popupMsgBox;
		VungleScript.playAd();
	}
	
    public void PlayBtn_Released()
    {
		if (btn_enable)
		{
	        switch (uistate)
	        {
	            case 0:
	            case 1:
	                break;

	            case 2:
	                RewardAndExit(currencyName);
	                break;

	            case 3:
	            case 4:
	                if (Go_MsgBox_Clone != null)
	                    Destroy(Go_MsgBox_Clone);

	                Time.timeScale = 1;
	                break;

	            case 5:

	                break;
        	}
		}
    }

    private float ro_z = 0;
    // Update is called once per frame
    void Update()
    {
        if (VungleScript.VideoPlayable)
        {
            if (GameDataManager.GameData.ADCPlayCount < UpperLimit)
            {
                shine.transform.rotation = Quaternion.AngleAxis(ro_z, Vector3.forward);
                // One degree per frame, so the spin speed depends on frame rate.
                ro_z = ro_z + 1;
            }
        }
    }

}
