/*
 * Completion callbacks for transfers: each takes the Exception first, then any bytes, texture or
 * string; uploads pass only the exception.
 */
using System;
using UnityEngine;
using UnityUtilities;

public delegate void DownloadByteCompleted(Exception error, byte[] bytes);

public delegate void DownloadImageCompleted(Exception error, Texture2D image);

public delegate void DownloadStringCompleted(Exception error, string content);

public delegate void UploadFileCompleted(Exception error);
