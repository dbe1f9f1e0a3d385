/*
 * Holds the settings for one web request: its URL, an optional POST body, headers, completion
 * callbacks, a timeout and a Unity WWW handle.
 */
using System;
using System.Collections.Generic;

class HttpRequest
{
    public const int DefaultTimeout = 30000;
    public string Id;
    public string Url;
    public byte[] PostData = null;
    public Dictionary<string, string> Header;
    public DownloadStringCompleted StringCompleted;
    public DownloadImageCompleted ImageCompleted;
    public DownloadByteCompleted ByteCompleted;    
    public int Timeout;    
    public UnityEngine.WWW Www;

    public HttpRequest()
    {
        // Each request gets a new GUID string as its Id, and Timeout starts at DefaultTimeout.
        Id = Guid.NewGuid().ToString();              
        Timeout = DefaultTimeout;
    }
}
