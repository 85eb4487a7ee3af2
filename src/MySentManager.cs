using System;
using System.Net.Http;
using System.Text;
using UnityEngine;

/// <summary>The bridge to the game's server and to the phone platform's ads, sign-in and analytics.</summary>
public class MySentManager
{
    static MySentManager instance;
    static readonly HttpClient client = new HttpClient();
    public string serverUrl = "http://127.0.0.1:18080/";

    public static MySentManager GetInstance()
    {
        return instance ??= new MySentManager();
    }

    /// <summary>Posts js as JSON to serverUrl + url: ok gets the answer, err the error.</summary>
    public void PostRequest(string url, JSONObject js, Action<JSONObject> ok, Action<string> err)
    {
        JSONObject answer;
        try
        {
            HttpResponseMessage response = client.PostAsync(serverUrl + url, new StringContent(js.ToString(), Encoding.UTF8, "application/json")).Result;
            answer = new JSONObject(response.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result);
        }
        catch (Exception e)
        {
            err(e.GetBaseException().Message);
            return;
        }
        ok(answer);
    }

    /// <summary>Plays the reward video: ok gets the reward callback's JSON, err why it failed.</summary>
    public void ADVideo(JSONObject js, Action<JSONObject> ok, Action<string> err = null)
    {
        Platform.RewardVideo(js.ToString(), (res) => ok(new JSONObject(res)), (error) => err?.Invoke(error));
    }

    public bool isReadyToShow(string type)
    {
        return Platform.IsReady(type);
    }

    public void ShowFlowAd(string pos)
    {
        Platform.FlowAd(pos);
    }

    public void ShowInsterAD(string pos)
    {
        Platform.Interstitial(pos);
    }

    public void reportAppLog(string eventName)
    {
        Platform.Report(eventName);
    }

    public bool IsLogin()
    {
        return Platform.IsLogin();
    }

    public void RemoveAccount()
    {
        JSONObject js = new JSONObject();
        js.AddField("token", GameMain.GetInstance().GetGameData().playerInfo.token);
        js.AddField("uid", GameMain.GetInstance().GetGameData().playerInfo.uid);
        PostRequest("game/user/remove", js, (jo) =>
        {
            if (jo["code"].ToInt() == 0)
            {
                Platform.SignOut();
                GameCtrl.GetInstance().OpenToastUI("账号已注销");
            }
            else
            {
                GameMain.GetInstance().OpenToast();
            }
        }, (error) =>
        {
            GameMain.GetInstance().OpenToast();
        });
    }

    /// <summary>Downloads the image at url (relative to serverUrl when not absolute); the callback gets null on failure.</summary>
    public void LoadImageByURL(string url, Action<Sprite> callback)
    {
        Texture2D texture = new Texture2D(2, 2) { name = url };
        try
        {
            if (!texture.LoadImage(client.GetByteArrayAsync(new Uri(new Uri(serverUrl), url)).Result))
            {
                texture = null;
            }
        }
        catch (Exception)
        {
            texture = null;
        }
        callback(texture == null ? null : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
    }
}
