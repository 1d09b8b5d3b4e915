/*
 * Initializes the Facebook SDK at startup and forwards app events to it, skipping the editor and
 * debug builds.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public class FacebookManager : Singleton<FacebookManager>
{
    void Start()
    {
        FB.Init();
    }

    public void Log(string eventName, float count = 1f, Dictionary<string,object> data=null)
    {
        if (Debug.isDebugBuild || Application.isEditor) return;

        // Events sent before initialization finishes are dropped with a log line.
        if (!FB.IsInitialized)
        {
            Debug.Log("FB Not initialized");
            return;
        }

        FB.LogAppEvent(eventName, count, data);
    }
}
