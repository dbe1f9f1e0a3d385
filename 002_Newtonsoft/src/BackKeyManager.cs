/*
 * Sends the Escape key to a stack of registered handlers, newest first, through one persistent
 * instance reached via Init. Callers register with ReceiveDelegateArgsFunc and keep the returned
 * key, which RescindDelegate uses to remove the handler later.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 返回键消息管理
/// </summary>
public class BackKeyManager : MonoBehaviour
{
    public static BackKeyManager Init;

    private int identity;
    public class BackKeyDelegate
    {
        public BackKeyPressed Func;
        public string Key;
        public bool IsPop;
    }
    public List<BackKeyDelegate> Stack = new List<BackKeyDelegate>();

    /// <summary>
    /// 全局返回键开关
    /// </summary>
    public bool BackKeyEnable = true;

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
    void Start()
    {

    }
    /// <summary>
    /// 返回键消息读取
    /// </summary>
    /// <param name="ispop">消息响应后是否直接结束该消息</param>
    public string ReceiveDelegateArgsFunc(string key, BackKeyPressed func, bool ispop = false)
    {
        // An empty or null key is replaced by a generated one, DefaultName0, then DefaultName1 and
        // so on; a key already in use only logs a warning and is added again.
        if (string.IsNullOrEmpty(key))
        {
            key = "DefaultName" + identity;
            identity++;
        }
        if (GetDelegateFromKey(key) != null)
        {
            Debug.LogWarning("BackKey [" + key + "] 无效");
        }
        Stack.Add(new BackKeyDelegate() { Key = key, Func = func, IsPop = ispop });
        return key;
    }
    /// <summary>
    /// 撤销返回键读取
    /// </summary>
    public void RescindDelegate(string key)
    {
        // Searches from the newest entry and removes only the first match, so with duplicate keys
        // the most recent registration is removed first.
        for (int i = Stack.Count - 1; i >= 0; i--)
        {
            if (Stack[i].Key == key)
            {
                Stack.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// 通过键值获取返回键代理
    /// </summary>
    public BackKeyDelegate GetDelegateFromKey(string key)
    {
        // Searches from the oldest entry, the opposite order to RescindDelegate.
        for (int i = 0; i < Stack.Count; i++)
        {
            if (Stack[i].Key == key)
            {
                return Stack[i];
            }
        }
        return null;
    }
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && BackKeyEnable && Stack.Count > 0)
        {
            // Each handler returns whether the press should also reach the next older handler; the
            // first false stops the walk.
            for (int i = Stack.Count - 1; i >= 0; i--)
            {
                if (!Stack[i].Func.Invoke(Stack[i].Key)) break;
            }
        }
    }

    public delegate bool BackKeyPressed(string key);

}
