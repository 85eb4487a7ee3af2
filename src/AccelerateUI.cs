/*
 * Runs the egg-ripening panel: a once-per-second countdown of the egg's grow time, the number of
 * ad ripens left for the day, and an ad button that ripens the egg at once. Each tick lowers the
 * grow time kept in the shared GameData config and asks GameMain to redraw the lay progress. When
 * the time reaches zero, GameMain is asked to send the egg info. A ripen goes from the ad, to the
 * game/egg/mature request, to GameMain.CallBackMature, which gets a callback that closes this
 * panel.
 */
using Game;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AccelerateUI : MonoBehaviour
{
    public Text matureTimeText;
    public Text waitforText;
    public Text accelerateVideoTimeText;

    public Sprite btnWhiteBGS;
    public Sprite btnGreyBGS;
    public Button accelerateVideoBtn;
    public Button accelerateVideoGuideBtn;

    public Sprite[] spriteArr;
    GameData gameData;

    public Image icon1;
    public Image icon2;
    public Image icon3;
    void Start()
    {
        accelerateVideoBtn.onClick.AddListener(OnClickRipeNowBtn);
        accelerateVideoGuideBtn.onClick.AddListener(OnClickRipeNowGuideBtn);
        gameData = GameMain.GetInstance().GetGameData();
        // Random.Range with ints excludes the upper bound, so the shown count runs from 1000 to
        // 99999.
        waitforText.text = string.Format("{0}个人正在收蛋",UnityEngine.Random.Range(1000,100000));

        // Each icon is picked on its own, so repeats can occur; spriteArr needs at least one
        // sprite.
        icon1.sprite = spriteArr[UnityEngine.Random.Range(0,spriteArr.Length)];
        icon2.sprite = spriteArr[UnityEngine.Random.Range(0,spriteArr.Length)];
        icon3.sprite = spriteArr[UnityEngine.Random.Range(0,spriteArr.Length)];
    }

    /// <summary>
    /// Starts true and is set back to true on disable, so after each enable the first Init with
    /// is_layed false starts the countdown.
    /// </summary>
    bool islayed = true;
    private void OnEnable()
    {
        if(GameMain.GetInstance().isLogin)
        {
            ShowAccGuideBtn(GameMain.GetInstance().isCompleteNoviceGuide);
        }
    }
    private void OnDisable()
    {
        islayed = true;
    }

    /// <summary>
    /// Exactly one of the two buttons is visible: the ad button once the novice guide is complete,
    /// the guide button before that.
    /// </summary>
    public void ShowAccGuideBtn(bool isComGuide)
    {
        accelerateVideoBtn.gameObject.SetActive(isComGuide);
        accelerateVideoGuideBtn.gameObject.SetActive(!isComGuide);
    }

    void OnClickRipeNowGuideBtn()
    {
        GameMain.GetInstance().GuideShowEgg();
    }

    /// <summary>
    /// Only restarts a countdown that is already running, with a 2.5 second pause before the next
    /// tick. It never starts one, and a grow time at or below zero stops it instead.
    /// </summary>
    public void RefreshGrowTime()
    {
        if (gameData.config.egg_now_grow_time <= 0)
        {
            CancelInvoke("StartRefreshLayTime");
        }

        if (IsInvoking("StartRefreshLayTime"))
        {
            CancelInvoke("StartRefreshLayTime");
            InvokeRepeating("StartRefreshLayTime", 2.5f, 1f);
        }
    }

    void StartRefreshLayTime()
    {
        // The value lives on the shared config object, so every reader of egg_now_grow_time sees
        // it tick down.
        gameData.config.egg_now_grow_time -= 1;
        matureTimeText.text = Constant.FormatTime(gameData.config.egg_now_grow_time);
        GameMain.GetInstance().RefreshLayProgress();

        // The timer stops once the value reaches zero or below, also when it started there.
        if (gameData.config.egg_now_grow_time <= 0)
        {
            GameMain.GetInstance().SentEggInfo();
            CancelInvoke("StartRefreshLayTime");
        }
    }
   
    void ShowBtnGrey(Button btn)
    {
        btn.GetComponent<ButtonClickInterval>().enabled = false;
        btn.interactable = false;
        btn.GetComponent<Image>().sprite = btnGreyBGS;
    }
    void ShowBtnWhite(Button btn)
    {
        btn.GetComponent<ButtonClickInterval>().enabled = true;
        btn.interactable = true;
        btn.GetComponent<Image>().sprite = btnWhiteBGS;
    }

    void OnClickRipeNowBtn()
    {
        // ChangeChickenState runs before the ad plays, whatever the ad's outcome.
        GameMain.GetInstance().ChangeChickenState();
        Debug.Log("----------------OnClickRipeNowBtn ");
        JSONObject js = new JSONObject();
        js.AddField("pos","ripenow");
        MySentManager.GetInstance().ADVideo(js,(res)=> {
            RipeNow();
        },(error)=> {
            GameCtrl.GetInstance().OpenToastUI("视频观看失败，请重试。");
        });
    }



    /// <summary>
    /// Reached only from the ad callback; it sends the player's token and uid, and RipeNowSuccess
    /// decides from the reply's code.
    /// </summary>
    void RipeNow()
    {
        JSONObject js = new JSONObject();
        js.AddField("token",gameData.playerInfo.token);
        js.AddField("uid",gameData.playerInfo.uid);
        MySentManager.GetInstance().PostRequest("game/egg/mature", js, (jo) =>
        {
            Debug.Log("--------------------广告加速  立即成熟-----  jo " + jo);
            RipeNowSuccess(jo);
        }, (error) =>
        {
            GameMain.GetInstance().OpenToast();
        });
    }



    private void RipeNowSuccess(JSONObject jo)
    {
        if (jo != null && jo["code"].ToInt() == 0)
        {
            AudioCtrl.GetInstance().PlayWinAudio();
            GameMain.GetInstance().CallBackMature(jo, ()=> { GameCtrl.GetInstance().CloseAccelerateUI();
            });
        }
        else
        {
            GameMain.GetInstance().OpenToast();
        }
    }

    public void Init(GameData.Config config, bool isLogin)
    {
        // Example: 5 daily ripens with 3 used gives 2, a white button and the text "2"; only a
        // result of exactly 0 greys the button.
        int times = config.egg_mature_day_times - config.egg_mature_used_times;
        if (times == 0)
        {
            ShowBtnGrey(accelerateVideoBtn);
        }
        else
        {
            ShowBtnWhite(accelerateVideoBtn);
        }
        accelerateVideoTimeText.text = string.Format("{0}", times);

        // Example: after an enable islayed is true, so Init with is_layed false restarts the timer
        // at once with ticks every second; a second Init with false leaves that timer running.
        if (islayed != config.is_layed)
        {
            islayed = config.is_layed;
            if (IsInvoking("StartRefreshLayTime"))
            {
                CancelInvoke("StartRefreshLayTime");
            }
            InvokeRepeating("StartRefreshLayTime", 0f, 1f);
        }
    }

}
