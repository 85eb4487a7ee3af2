/*
 * The player's data as JsonUtility fills it from the login answer. Afterwards CallBackMature
 * replaces only config, and selling an egg at home updates only egg_gain_rate_times.
 */
using System;

[Serializable]
public class GameData
{
    public Config config = new Config();
    public PlayerInfo playerInfo = new PlayerInfo();
    public GuideInfo guideInfo = new GuideInfo();

    [Serializable]
    public class Config
    {
        public int egg_now_grow_time;
        public int egg_mature_day_times;
        public int egg_mature_used_times;
        public int egg_gain_rate_times;
        public bool is_layed;
    }

    [Serializable]
    public class PlayerInfo
    {
        /// <summary>
        /// The token and uid are posted with the egg/info and account-removal requests.
        /// </summary>
        public string token;
        public string uid;
    }

    [Serializable]
    public class GuideInfo
    {
        public int tutorial_packet;
    }
}
