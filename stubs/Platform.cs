// Stand-in for the phone SDKs that MySentManager bridges: reward video, interstitial and flow ads, account
// sign-in and analytics. It shows nothing: it prints what it would show or send, and takes its answers from
// the state's "platform" settings (is_login, video, reward, instl_ready).
using System;
using System.Text.Json.Nodes;

public static class Platform
{
    public static JsonObject settings = new JsonObject();

    static bool Is(string key) => settings[key]?.GetValue<bool>() == true;

    public static bool IsLogin() => Is("is_login");

    public static bool IsReady(string type) => type == "instl" && Is("instl_ready");

    /// <summary>Plays the reward video: done gets the reward callback's JSON, fail a reason when it is not watched to the end.</summary>
    public static void RewardVideo(string js, Action<string> done, Action<string> fail)
    {
        Console.WriteLine("[ad] reward video " + js);
        if (!Is("video"))
        {
            fail("video closed before the end");
            return;
        }
        JsonObject res = new JsonObject();
        if (settings["reward"] != null)
        {
            res["reward"] = settings["reward"].DeepClone();
        }
        done(res.ToJsonString());
    }

    public static void FlowAd(string pos) => Console.WriteLine("[ad] flow ad " + pos);

    public static void Interstitial(string pos) => Console.WriteLine("[ad] interstitial " + pos);

    public static void Report(string eventName) => Console.WriteLine("[analytics] " + eventName);

    public static void SignOut()
    {
        Console.WriteLine("[sign-in] signed out");
        settings["is_login"] = false;
    }
}
