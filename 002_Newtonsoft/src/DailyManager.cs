/*
 * Shows the daily-reward popup at most once while Global.DailyPopup stays set. One second after
 * Start, it waits for TimeManager to sync. TimeSynComplete then decides: nothing on the first
 * launch or if a reward was already claimed today; the streak continues if the last claim was
 * yesterday and resets to day 0 after a longer gap. Claiming today's tile starts GetReward on
 * GameDataManager, which saves the claim, animates a chip flight, grants the currency after two
 * seconds and closes the popup. OnDestroy can show a Facebook reminder and removes the back-key
 * and sync handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;

public class DailyManager : MonoBehaviour
{
	public GameObject chipFly;
	public GameObject dayPrefab;
	public GameObject popup;
	private bool reward = false;
	private int today;
	private ChipFly cf;
	private string backKey;
	void Start ()
	{
		if(!Global.DailyPopup)
		{
			Global.DailyPopup = true;
		}
		else
		{
			Destroy (this.gameObject);
			return;
		}
		StartCoroutine(CheckDelay());
	}
	IEnumerator CheckDelay ()
	{
		yield return new WaitForSeconds(1);
		if(TimeManager.Init.Sync)
		{
			TimeSynComplete();
		}
		else
		{
			// If the time is not synced yet, this subscribes; TimeSynComplete unsubscribes itself
			// when it runs.
			TimeManager.Init.SyncSucc += TimeSynComplete;
		}
	}
	public void TimeSynComplete()
	{
		if (TimeManager.Init.SyncSucc != null) {
			TimeManager.Init.SyncSucc -= TimeSynComplete;
		}
		// 第一次启动弹窗由新手引导提示接下tips任务统一控制
		if(GameDataManager.GameData.LaunchCount <= 1) {
			return;
		}
		// Only the date parts are compared, so a claim late one evening followed by a launch just
		// after midnight counts as exactly one day and continues the streak.
		DateTime lastRewardDate = GameDataManager.GameData.DailylReward_TheLastTime.Date;
		DateTime currentTime = TimeManager.Init.Now ();
		if(lastRewardDate == currentTime.Date) return;
		if(TimeManager.Init.Now().Date - GameDataManager.GameData.DailylReward_TheLastTime.Date == TimeSpan.FromDays(1)) 
		{
			// After the last configured day has been claimed, the counter equals the list count
			// and wraps back to day 0.
			if(GameDataManager.GameData.DailylReward_DayCounter == XmlConfigManager.Init._XmlConfig.Daily.List.Count)
				GameDataManager.GameData.DailylReward_DayCounter = 0;
			today = GameDataManager.GameData.DailylReward_DayCounter;
			Popup();
		}
		else if(TimeManager.Init.Now().Date - GameDataManager.GameData.DailylReward_TheLastTime.Date > TimeSpan.FromDays(1))
		{
			today = GameDataManager.GameData.DailylReward_DayCounter = 0;
			Popup();
		}
	}
	private void Fly(PropertyType pt, Vector2 p0)
	{
		GameObject fly = Instantiate(chipFly);
		cf = fly.GetComponent<ChipFly>();
		cf.propType = pt;
		Vector2 p2 = Vector2.zero;
		if(pt == PropertyType.Gold)
		{
			cf.Amount = 100;
			p2 = GameObject.Find("money").transform.Find("icon").position;
		}
		else if(pt == PropertyType.Diamond)
		{
			cf.Amount = 40;
			p2 = GameObject.Find("diamond").transform.Find("icon").position;
		}
		// The middle point is the midpoint shifted by (-15, 100): p0 (0,0) and p2 (200,0) give
		// (85,100).
		Vector2 p1 = (p0 + p2) * 0.5f + new Vector2(-15, 100);		
		cf.start =new Rect(p0, Vector2.zero);
		cf.end = new Rect(p2, Vector2.zero);
		cf.p1 = new Rect(p1, new Vector2(30, 30));
		cf.Amount = 15;
		fly.transform.SetParent(transform,false);
	}
	
	private void Popup ()
	{
		// No popup while an object named "Rate" exists.
		if (GameObject.Find ("Rate"))
			return;
		AudioManager.Init.PlayOneShot (Resources.Load<AudioClip>("Audio/reward_effect"));
		int sizeX = 150;
		int sizeY = 137;
		// Tiles are laid out four per row with the second row shifted half a tile: i = 5 gives x =
		// 1 and y = 1, which is position (0, -80). Only the first seven config entries are shown.
		for (int i = 0; i < 7; ++i) {
			Reward cfg = XmlConfigManager.Init._XmlConfig.Daily.List [i];
			int x = i % 4;
			int y = i / 4;
			GameObject go = Instantiate (dayPrefab);
			go.transform.SetParent (popup.transform, false);
			go.transform.localPosition = new Vector3 (-225 + sizeX * x + y * sizeX * 0.5f, 57 - sizeY * y, 0);
			go.name = "Day" + (i + 1).ToString ();
			go.GetComponent<DailyScript>().SetValue(i + 1, today + 1, cfg.PropertyType, cfg.value);
			// go is declared inside the loop, so each listener reports its own tile's name.
			go.GetComponent<Button> ().onClick.AddListener (() => {
				this.OnClick (
					go.name);
			});
		}
		popup.SetActive (true);
		this.backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc (null, BackKeyPressed, false);
	}

	bool BackKeyPressed (string key)
	{
		Destroy (this.gameObject);
		return false;
	}

	void OnDestroy()
	{
		if(GameDataManager.GameData.state != (int)InterfaceType.Facebook
			&& !CurrentLanguage.Language.Contains("ChineseSimplified")) {
			// The reminder appears at most once per day of the year, only if the state is not
			// Facebook, the language is not Simplified Chinese and a FacebookRemind sibling
			// exists.
			if (System.DateTime.Now.DayOfYear != GameDataManager.GameData.FacebookRemindTime.DayOfYear && transform.parent.Find("FacebookRemind")) {
				GameDataManager.GameData.FacebookRemindTime = System.DateTime.Now;
				transform.parent.Find("FacebookRemind").gameObject.SetActive(true);
			}
		}
		BackKeyManager.Init.RescindDelegate (this.backKey);
		// This also covers an object destroyed before the sync finished.
		TimeManager.Init.SyncSucc -= TimeSynComplete;
    }

    #region 按钮点击事件处理.
    /// <summary>
    /// 按钮点击事件处理.
    /// </summary>
    /// <param name="btnName"></param>
    public void OnClick(string btnName)
    {
		AudioManager.Init.PlayBtnClick ();
        switch (btnName)
        {
		case "btn_reward":
			if (!reward)
				GameDataManager.Init.StartCoroutine (GetReward ());
			break;
		case "Day1":
		case "Day2":
		case "Day3":
		case "Day4":
		case "Day5":
		case "Day6":
		case "Day7":
			// Only today's tile, numbered today+1, claims; the reward flag blocks a second claim.
			if (!reward) {
				if (btnName == "Day" + (today + 1).ToString ()) {
					GameDataManager.Init.StartCoroutine (GetReward ());
				} 
			}
			break;
		case "Close":
			Destroy (this.gameObject);
			break;
        }
    }
    #endregion

	private IEnumerator GetReward ()
	{
		reward = true;
		Global.CheckAchieve (AchieveType.Playeveryday, AchieveValueType.accumulative, 1);
		Reward cfg = XmlConfigManager.Init._XmlConfig.Daily.List [today];
		// The counter and claim time are saved before the currency is granted after the delay; the
		// claim runs on GameDataManager, so Close or the back key during the wait does not lose it.
		GameDataManager.GameData.DailylReward_DayCounter++;
		GameDataManager.GameData.DailylReward_TheLastTime = TimeManager.Init.Now();
		Vector3 pos = Vector3.zero;
		if(cfg.PropertyType == PropertyType.Gold)
		{
			pos = GameObject.Find ("money").transform.Find ("icon").position;
		}
		else if(cfg.PropertyType == PropertyType.Diamond)
		{
			pos = GameObject.Find ("diamond").transform.Find ("icon").position;
		}
		GameObject icon = popup.transform.Find ("Day" + (today + 1).ToString () + "/Icon").gameObject;
		AudioManager.Init.PlayOneShot (Resources.Load<AudioClip>("Audio/coins_fly"));
        Fly(cfg.PropertyType, icon.transform.position);
		yield return new WaitForSeconds (2);
		// Unity's overloaded bool check skips popup access if this object was destroyed during the
		// wait; the currency is still granted.
		if (this)
			popup.SetActive (false);
		if(cfg.PropertyType == PropertyType.Gold)
		{
			GameDataManager.Init.GoldIncomeAndExpenses (cfg.value, GoldChangeReason.DailyReward.ToString ());	
		}
		else if(cfg.PropertyType == PropertyType.Diamond)
		{
			GameDataManager.Init.DiamondIncomeAndExpenses (cfg.value, GoldChangeReason.DailyReward.ToString ());
		}
		// The ad shows when a roll of 0–99 falls below the configured value, so 30 means a 30%
		// chance.
		if (UnityEngine.Random.Range (0, 100) < XmlConfigManager.Init._XmlConfig.Common.ADProb_DailyReward) {
			IAPInterface.Init.FullscreenAD ();
        }
		if (this)
			Destroy (this.gameObject);
	}
}
