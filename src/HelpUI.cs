/*
 * A scene singleton that records the guide step, shows its panel and then runs the callback at
 * once, without waiting for any tap.
 */
using System;
using UnityEngine;

public class HelpUI : MonoBehaviour
{
    public enum HelpState
    {
        HelpStep5
    }

    static HelpUI instance;
    public GameObject panel;
    public HelpState step;

    void Awake()
    {
        instance = this;
    }

    public static HelpUI GetInstance()
    {
        return instance;
    }

    public void CheckHelp(HelpState state, Action callback)
    {
        step = state;
        panel.SetActive(true);
        callback?.Invoke();
    }
}
