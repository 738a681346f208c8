using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads a file from the server in a coroutine and hands on the finished request, or its error.
/// </summary>
public static class ARPrint_Loader
{
    public static IEnumerator Load(string url, Action<WWW> loaded, Action<string> failed)
    {
        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            loaded(www);
        }
        else
        {
            failed(www.error);
        }
    }
}
