/*
 * One entry of the login's friends list; RefreshCoolTime overwrites its cool_time.
 */
using System;

[Serializable]
public class FriendInfo
{
    public string nickname;
    public string avatar;
    public int cool_time;
    public int expire_time;
    public int friends_type;
}
