/*
 * Runs HTTP downloads as Unity coroutines on a single Http component that is added lazily to the
 * scene object named "SocialManager". Each Download method builds an HttpRequest with one
 * completion callback, stores it in a shared table under its Id, and starts DoRequest. DoRequest
 * waits for the WWW transfer, removes the request from the table, and pulls out text, a texture or
 * bytes for whichever callback is set. It then disposes the WWW and invokes that callback with
 * either an error or the result. Two static helpers check and build URLs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class Http : MonoBehaviour
{
	private static Http _current;

	private static Dictionary<string, HttpRequest> _requests;

	public static bool IsAbsoluteUri(string url)
	{
		return !(url == null) && Regex.IsMatch(url.ToLower(), "^https?://");
	}

	public static string CreateUrl(string url, Dictionary<string, string> queryParameters = null)
	{
		// UriBuilder throws UriFormatException for a malformed URL.
		UriBuilder uriBuilder = new UriBuilder(url);
		if (queryParameters != null && queryParameters.Count > 0)
		{
			// Replaces any query already in url. Keys and values are percent-escaped and joined
			// with "&", so a value "a b" becomes "a%20b". A null value makes EscapeDataString
			// throw.
			uriBuilder.Query = string.Join("&", queryParameters.Select((KeyValuePair<string, string> x) => Uri.EscapeDataString(x.Key) + "=" + Uri.EscapeDataString(x.Value)).ToArray<string>());
		}
		return uriBuilder.Uri.AbsoluteUri;
	}

	private static void Initialize()
	{
		// Unity's null check is also true for a destroyed component, so after its object is
		// destroyed a new component is added and the request table is reset.
		if (Http._current != null)
		{
			return;
		}
		// GameObject.Find returns null when no "SocialManager" object exists, and AddComponent
		// then throws NullReferenceException.
		Http._current = GameObject.Find("SocialManager").AddComponent<Http>();
		Http._requests = new Dictionary<string, HttpRequest>();
	}

	public static void DownloadStringAsync(string url, DownloadStringCompleted completed, byte[] postData = null, Dictionary<string, string> header = null)
	{
		Http.Initialize();
		HttpRequest httpRequest = new HttpRequest
		{
			Url = url,
			PostData = postData,
			Header = header,
			StringCompleted = completed
		};
		lock (Http._requests)
		{
			// The indexer overwrites any entry that has the same Id.
			Http._requests[httpRequest.Id] = httpRequest;
		}
		// The coroutine is started by its method name, so renaming DoRequest breaks every
		// download.
		Http._current.StartCoroutine("DoRequest", httpRequest);
	}

	public static void DownloadImageAsync(string url, DownloadImageCompleted completed, byte[] postData = null, Dictionary<string, string> header = null)
	{
		Http.Initialize();
		HttpRequest httpRequest = new HttpRequest
		{
			Url = url,
			PostData = postData,
			Header = header,
			ImageCompleted = completed
		};
		lock (Http._requests)
		{
			Http._requests[httpRequest.Id] = httpRequest;
		}
		Http._current.StartCoroutine("DoRequest", httpRequest);
	}

	public static void DownloadByteAsync(string url, DownloadByteCompleted completed, byte[] postData = null, Dictionary<string, string> header = null)
	{
		Http.Initialize();
		HttpRequest httpRequest = new HttpRequest
		{
			Url = url,
			PostData = postData,
			Header = header,
			ByteCompleted = completed
		};
		lock (Http._requests)
		{
			Http._requests[httpRequest.Id] = httpRequest;
		}
		Http._current.StartCoroutine("DoRequest", httpRequest);
	}

	public static void RemoveRequest(string id)
	{
		lock (Http._requests)
		{
			if (!Http._requests.ContainsKey(id))
			{
				// An unknown Id is ignored.
				return;
			}
			Http._requests.Remove(id);
		}
	}

	private IEnumerator DoRequest(HttpRequest request)
	{
		request.Www = new WWW(request.Url, request.PostData, request.Header);
		yield return request.Www;
		// The request leaves the table before its callbacks run, so the table holds only requests
		// still in flight.
		RemoveRequest(request.Id);
		Exception error = null;
		string content = null;
		Texture2D image = null;
		byte[] bytes = null;
		if (string.IsNullOrEmpty(request.Www.error))
		{
			if (request.StringCompleted != null)
			{
				content = request.Www.text;
			}
			if (request.ImageCompleted != null)
			{
				// The 1x1 texture is a placeholder; LoadImageIntoTexture resizes it to the
				// downloaded image.
				image = new Texture2D(1, 1);
				request.Www.LoadImageIntoTexture(image);
			}
			if (request.ByteCompleted != null)
			{
				bytes = request.Www.bytes;
			}
		}
		else
		{
			// On failure, content, image and bytes stay null, so callbacks must check error first.
			error = new Exception(request.Www.error);
		}
		request.Www.Dispose();
		// Each Download method sets exactly one callback, so exactly one of these three calls
		// fires for each request.
		if (request.StringCompleted != null)
		{
			request.StringCompleted(error, content);
		}
		if (request.ImageCompleted != null)
		{
			request.ImageCompleted(error, image);
		}
		if (request.ByteCompleted != null)
		{
			request.ByteCompleted(error, bytes);
		}
	}
}
