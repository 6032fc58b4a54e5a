using System;
using System.Collections.Generic;

/// <summary>
/// App-wide settings and app life-cycle hooks: the registered actions run when the app gains or
/// loses focus and when it quits.
/// </summary>
public class AppManager : SingletonMonoBehaviour<AppManager>
{
    /// <summary>
    /// "CN" or "EN"; this build is English.
    /// </summary>
    public string LanguageType = "EN";

    private List<Action<bool>> focusActs = new List<Action<bool>>();
    private List<Action> exitActs = new List<Action>();

    public void Init()
    {
        LanguageType = "EN";
    }

    public void RegisterAppFocusAct(Action<bool> act)
    {
        focusActs.Add(act);
    }

    public void RegisterAppExitAct(Action act)
    {
        exitActs.Add(act);
    }

    private void OnApplicationFocus(bool focus)
    {
        foreach (var act in focusActs.ToArray())
        {
            act(focus);
        }
    }

    private void OnApplicationQuit()
    {
        foreach (var act in exitActs.ToArray())
        {
            act();
        }
    }
}
