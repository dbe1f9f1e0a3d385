/*
 * Queues achievements raised through Global.GetAchieve and shows one notification at a time: the
 * first 0.25 s after the queue starts, then one every 2.5 s until the queue empties. Unscaled time
 * keeps it running while the game is paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchieveMsgControler : MonoBehaviour {
	public GameObject AchieveMsg;
	private float time;
	
	private List<AchieveType> atlist = new List<AchieveType>();

	// Use this for initialization
	void Start () {
		Global.GetAchieve += GetAchieve;		
	}
	
	void OnDestroy()
	{
		Global.GetAchieve -= GetAchieve;
	}
	
	void GetAchieve(AchieveType at)
	{
        atlist.Add(at);
        // Only an idle timer is started, so new arrivals never delay a pending notification.
        if (time <= 0)
        {
            time = 0.25f;
        }
    }
	
	// Update is called once per frame
	void Update () {
		
		if(time > 0)
		{
			time -= Time.unscaledDeltaTime;
			
			if(time <= 0)
			{
				Debug.Log(atlist[0].ToString());
				AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/achievement"));
                GameObject go = Instantiate(AchieveMsg);
                go.transform.SetParent(transform, false);
                go.GetComponent<AchieveMsgScript>().AchieveType = atlist[0];
                UnityEngine.UI.Image img = go.transform.Find("Icon").GetComponent<UnityEngine.UI.Image>();
                // Icon files are numbered from 1, so the enum value is offset by one.
                img.sprite = Resources.Load<Sprite>("AchieveIcon/Achievement_" + ((int)atlist[0] + 1).ToString());
                img.SetNativeSize();
                go.transform.SetAsLastSibling();
				atlist.RemoveAt(0);
				if(atlist.Count > 0)
				{
			        time = 2.5f;
				}
			}
		}
	}
}
