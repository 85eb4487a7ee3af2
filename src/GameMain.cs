/*
 * A scene singleton holding the player's GameData, the egg list and the egg slot buttons. Start
 * posts the login. On code 0 it fills GameData, the friend and clock-in managers and the eggs, and
 * only then sets isLogin and draws the slots; a failed request or a nonzero code shows the
 * network-error toast. Answers carrying {config, eggs} go through CallBackMature, which redraws
 * the slots only at home and always refreshes the accelerate panel's grow time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The farm: the login, the player's data, the egg slots and the chicken.</summary>
public class GameMain : MonoBehaviour
{
    static GameMain instance;
    public bool isLogin;
    public bool isCompleteNoviceGuide;
    public bool isSelfHome = true;
    public int eggCount;
    public List<UIParams> eggs = new List<UIParams>();
    /// <summary>One egg slot a pos.</summary>
    public Button[] eggBtns;
    public Text chickenText;
    public Text layProgressText;
    public Image chicken;
    public Sprite[] chickenSprites;
    GameData gameData = new GameData();
    int chickenState;

    void Awake()
    {
        instance = this;
        // This starts at 0 when the key has never been saved.
        eggCount = PlayerPrefs.GetInt("eggCount");
    }

    public static GameMain GetInstance()
    {
        return instance;
    }

    public GameData GetGameData()
    {
        return gameData;
    }

    void Start()
    {
        MySentManager.GetInstance().PostRequest("game/user/login", new JSONObject(), (jo) =>
        {
            if (jo["code"].ToInt() != 0)
            {
                OpenToast();
                return;
            }
            JSONObject data = jo["data"];
            gameData = JsonUtility.FromJson<GameData>(data.ToString());
            // This is true only for a JSON literal true; a string "true" serializes with quotes
            // and gives false.
            isCompleteNoviceGuide = data["is_complete_guide"].ToString() == "true";
            FriendManager.GetInstance().friendList = data["friends"].list.ConvertAll(f => JsonUtility.FromJson<FriendInfo>(f.ToString()));
            ClockInManager.GetInstance().nameList = data["clockIn"].list.ConvertAll(c => JsonUtility.FromJson<ClockInName>(c.ToString()));
            eggs = data["eggs"].list.ConvertAll(e => JsonUtility.FromJson<UIParams>(e.ToString()));
            isLogin = true;
            RefreshEggs(eggs);
        }, (error) =>
        {
            OpenToast();
        });
    }

    /// <summary>Shows a slot for each egg; a tap opens the collect panel with that egg.</summary>
    public void RefreshEggs(List<UIParams> list)
    {
        for (int i = 0; i < eggBtns.Length; i++)
        {
            // Slot i shows the first egg whose pos is i. Eggs whose pos falls outside 0 to
            // eggBtns.Length-1 get no slot, and when two eggs share a pos only the first one
            // listed is shown.
            UIParams egg = list.Find(e => e.pos == i);
            // Clearing first prevents a redraw from stacking a second OnClickEgg on the same slot.
            eggBtns[i].onClick.RemoveAllListeners();
            eggBtns[i].gameObject.SetActive(egg != null);
            if (egg != null)
            {
                // egg is declared inside the loop, so each listener keeps its own egg rather than
                // the last one.
                eggBtns[i].onClick.AddListener(() => OnClickEgg(egg));
            }
        }
    }

    void OnClickEgg(UIParams egg)
    {
        if (isSelfHome)
        {
            // The sale removes the egg locally only at home; in a friend's farm the egg's handler
            // is left as it was.
            egg._closeHandler = (type, data) =>
            {
                eggs.Remove(egg);
                if (data.HasField("egg_gain_rate_times"))
                {
                    gameData.config.egg_gain_rate_times = data["egg_gain_rate_times"].ToInt();
                }
                RefreshEggs(eggs);
                GameCtrl.GetInstance().OpenReceiveCompleteUI(data["sold_packet"].ToString());
            };
        }
        GameCtrl.GetInstance().OpenEggCollectUI(egg, isSelfHome ? null : FriendManager.GetInstance().nickname);
    }

    public void SentEggInfo()
    {
        JSONObject js = new JSONObject();
        js.AddField("token", gameData.playerInfo.token);
        js.AddField("uid", gameData.playerInfo.uid);
        MySentManager.GetInstance().PostRequest("game/egg/info", js, (jo) =>
        {
            CallBackMature(jo, null);
        }, (error) =>
        {
            OpenToast();
        });
    }

    /// <summary>Applies the answer's data {config, eggs}.</summary>
    public void CallBackMature(JSONObject jo, Action done)
    {
        gameData.config = JsonUtility.FromJson<GameData.Config>(jo["data"]["config"].ToString());
        eggs = jo["data"]["eggs"].list.ConvertAll(e => JsonUtility.FromJson<UIParams>(e.ToString()));
        if (isSelfHome)
        {
            RefreshEggs(eggs);
        }
        GameCtrl.GetInstance().accelerateUI.RefreshGrowTime();
        done?.Invoke();
    }

    /// <summary>The guide's gold egg, in the lowest free slot.</summary>
    public void GuideShowEgg()
    {
        GameCtrl.GetInstance().CloseAccelerateUI();
        int pos = 0;
        // Counts up from 0 to the lowest unused pos: with eggs at 0, 1 and 3, the guide egg gets
        // 2.
        while (eggs.Exists(e => e.pos == pos))
        {
            pos++;
        }
        eggs.Add(new UIParams { growState = 1, pos = pos });
        RefreshEggs(eggs);
    }

    public void RefreshLayProgress()
    {
        layProgressText.text = Constant.FormatTime(gameData.config.egg_now_grow_time);
    }

    public void ChangeChickenState()
    {
        // Cycles through the sprites: with 3 sprites the state runs 1, 2, 0, 1, and so on.
        chickenState = (chickenState + 1) % chickenSprites.Length;
        chicken.sprite = chickenSprites[chickenState];
    }

    public void ShowOrHideChickenText(bool show)
    {
        chickenText.gameObject.SetActive(show);
    }

    public void OpenToast()
    {
        GameCtrl.GetInstance().OpenToastUI("网络错误，请稍后重试");
    }
}
