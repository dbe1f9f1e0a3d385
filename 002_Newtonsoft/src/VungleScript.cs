/*
 * Keeps one persistent VungleScript and relays the Vungle playable and finished callbacks to its
 * own static events, which do nothing when no one has subscribed. playAd requests a portrait ad,
 * and pause state is passed through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VungleScript: MonoBehaviour {

	public static VungleScript Init;

	
	public static event Action<bool> onAdFinishedEvent;
	public static event Action<bool> adPlayableEvent;

	void Awake() {
		// The first instance survives scene loads; any later copy destroys its own GameObject.
		if (Init == null) {
			DontDestroyOnLoad (gameObject);
			Init = this;
		} else if (Init != this) {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// 广告是否可播放
	/// </summary>
	public static bool VideoPlayable {
		get;
		private set;
	}

	void Start ()
	{
		//初始化广告板监听事件
		Vungle.adPlayableEvent += Video_AdPlayable;
		Vungle.onAdFinishedEvent += Video_AdFinished;
	}

	/// <summary>
	/// 广告是否可播放
	/// </summary>
	public static bool Playable {
		get;
		private set;
	}

	/// <summary>
	/// 检查广告
	/// </summary>
	/// <param name="ready"></param>
	private void Video_AdPlayable (bool ready){
		// Cached so callers can read readiness without waiting for the next event.
		VideoPlayable=ready;
		if(adPlayableEvent!=null){
			adPlayableEvent(ready);
		}
		UnityUtilities.Debugger.Debug ("AdManager video loaded.");
	}

	/// <summary>
	/// 结束广告
	/// </summary>
	/// <param name="args"></param>
	private void Video_AdFinished(AdFinishedEventArgs args) {
		if(onAdFinishedEvent!=null){
			// Subscribers receive only IsCompletedView, not the full args.
			onAdFinishedEvent(args.IsCompletedView);
		}
		UnityUtilities.Debugger.Debug ("AdManager video finished.");
	}

	/// <summary>
	/// 开始播放广告
	/// </summary>
	public static void playAd ()
	{
		Dictionary<string, object> options = new Dictionary<string, object>();

		// Sets the orientation option to portrait before asking Vungle to play.
		options["orientation"] = VungleAdOrientation.Portrait;
		Vungle.playAdWithOptions (options);
	}

	void OnApplicationPause (bool pauseStatus)
	{
		if (pauseStatus) {
			Vungle.onPause ();
		} else {
			Vungle.onResume ();
		}
	}		
}
