/*
 * Plays background music and sound effects through the GameObject's AudioSource, from one
 * persistent instance reached via Init. Every half second of unscaled time, Update checks the
 * loaded scene name, switches the looping clip when the name changes, and matches playback to
 * GameDataManager.GameData.Music. ChangeMusic, ChangePlay and ContinueMusic force that state,
 * while the periodic check acts only when the Music setting differs from the last value it saw.
 * Sound effects play only while GameData.Sound is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

    public static AudioManager Init;
    //绑定音乐片段
    public AudioClip au_Splash;
    public AudioClip au_Menu;
    public AudioClip au_Play;

    public AudioClip au_BtnClick;
    public AudioClip au_StartClick;

    private bool isMusicOpen = false;
    private string currentSceneName = "None";

    private int currentMusicIndex = -1;
    void Awake()
    {
        if (Init == null)
        {
            DontDestroyOnLoad(gameObject);
            Init = this;
        }
        else if (Init != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Collects unscaled time, so the check keeps its half-second pace even when Time.timeScale is
    /// 0.
    /// </summary>
    float delayTime;
    void Update()
    {
        //根据场景来切换音乐
        delayTime += Time.unscaledDeltaTime;
        if(delayTime<0.5)
            return;
        delayTime = 0;
        if (Application.loadedLevelName != currentSceneName)
        {
            currentSceneName = Application.loadedLevelName;
            // Only the Splash scene has a case; it picks index 1, the menu clip, and other scenes
            // leave the current music alone.
            switch (currentSceneName)
            {
                case "Splash": ChangeMusic(1); break;
                default: break;
            }
        }
        SetState(false);
    }

    private void ChangeMusic(int index)
    {
        // A repeated index does nothing, and ResetMusicIndex clears the last index so the same
        // clip can be restarted; an index outside 0 to 2 still becomes the current index without
        // changing the clip.
        if (currentMusicIndex != index)
        {
            GetComponent<AudioSource>().loop = true;
            switch (index)
            {
                case 0:
                    GetComponent<AudioSource>().clip = au_Splash;
                    SetState(true);
                    break;
                case 1:
                    GetComponent<AudioSource>().clip = au_Menu;
                    SetState(true);
                    break;
                case 2:
                    GetComponent<AudioSource>().clip = au_Play;
                    SetState(true);
                    break;
                default: break;
            }
            currentMusicIndex = index;
        }
    }

    public void PauseMusic()
    {
        GetComponent<AudioSource>().Pause();
    }
    public void ContinueMusic()
    {
        SetState(true); 
    }
    private void SetState(bool isforce)
    {
        // Forced calls apply the Music setting at once; unforced calls act only when the setting
        // has changed since the last one, and isMusicOpen starts false, so a true setting starts
        // playback on the first check.
        if (isforce)
        {
            if (GameDataManager.GameData.Music)
            {
                GetComponent<AudioSource>().Play();
            }
            else
            {
                GetComponent<AudioSource>().Stop();
            }
        }
        else if (isMusicOpen != GameDataManager.GameData.Music)
        {
            isMusicOpen = GameDataManager.GameData.Music;
            if (isMusicOpen)
            {
                GetComponent<AudioSource>().Play();
            }
            else
            {
                GetComponent<AudioSource>().Stop();
            }
        }
    }
    public void ResetMusicIndex()
    {
        currentMusicIndex = -1;
    }
    /// <summary>
    /// The index argument is not read: the splash clip always plays once, without looping.
    /// </summary>
    public void ChangePlay(int index)
    {
        GetComponent<AudioSource>().loop = false;
        GetComponent<AudioSource>().clip = au_Splash;
        SetState(true);
    }
    public void PlayOneShot(AudioClip _clip)
    {
        if(GameDataManager.GameData.Sound)
            GetComponent<AudioSource>().PlayOneShot(_clip);
    }
    /// <summary>
    /// Plays the clip count times, waiting the clip's length in real time after each play; a count
    /// of 0 or less plays nothing.
    /// </summary>
    public IEnumerator PlayShot(AudioClip _clip, int count)
    {
        int i = 0;
        while (i < count)
        {
            PlayOneShot(_clip);
            yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(_clip.length));
            i++;
        }
    }
    public void PlayBtnClick()
    {
        PlayOneShot(au_BtnClick);
    }
    public void PlayStartClick()
    {
        PlayOneShot(au_StartClick);
    }
}
