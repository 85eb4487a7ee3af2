/*
 * A lazily created singleton holding the friend list, which GameMain's login sets, and the eggs of
 * the friend being visited. UpdateFriendEggs should run before RefreshCoolTime, because
 * RefreshCoolTime matches friends by the nickname that UpdateFriendEggs stores.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendManager
{
    static FriendManager instance;
    public List<FriendInfo> friendList = new List<FriendInfo>();
    /// <summary>The eggs of the friend named nickname, whose farm is being visited.</summary>
    public List<UIParams> EggList = new List<UIParams>();
    public string nickname;

    public static FriendManager GetInstance()
    {
        return instance ??= new FriendManager();
    }

    /// <summary>Takes data {nickname, eggs}.</summary>
    public void UpdateFriendEggs(JSONObject data)
    {
        nickname = JsonUtility.FromJson<string>(data["nickname"].ToString());
        EggList = data["eggs"].list.ConvertAll(e => JsonUtility.FromJson<UIParams>(e.ToString()));
    }

    public void RefreshCoolTime(int coolTime)
    {
        // Every friend with the stored nickname gets the new cool time, so two entries with the
        // same name both change.
        friendList.FindAll(f => f.nickname == nickname).ForEach(f => f.cool_time = coolTime);
    }

    public void RemoveFriend(string name)
    {
        friendList.RemoveAll(f => f.nickname == name);
    }
}
