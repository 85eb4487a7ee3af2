/*
 * Shows the result of tapping an egg and turns the player's choice into a sell request. Init picks
 * one of three panels from the egg's growState and stores the parameters and the friend nickname
 * that every later request reads. In the player's own home (isSelfHome) requests go to
 * game/egg/gainsell and the reply reaches the caller through the close handler. In a friend's home
 * they go to game/egg/stealsell, update FriendManager's egg list and open the receive-complete
 * screen. The double and rubbish paths play an ad first and send is_ad true. Successful egg sales
 * log analytics events and raise a persisted egg count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EggCollectUI : MonoBehaviour
{
    public GameObject normalEggPanel;
   
    public Text normalRedpacketpriceText;
    public Button normalSellBtn;
    public GameObject normalMoneyIcon;

    public GameObject goldEggPanel;
    
    public Text goldRedpacketpriceText;
    public Button goldMultipleGetBtn;
    public Button goldNormalGetBtn;
    public GameObject goldMoneyIcon;
  
    //垃圾蛋
    public GameObject rubbishPanel;
    public Button nowCleanRubbishBtn;
    public Button closeRubbishBtn;
    /// <summary>
    /// Becomes the request's is_ad field: false on a plain sell or get, true once the double or
    /// rubbish path has started an ad.
    /// </summary>
    bool isPlayVideo = false;

    /// <summary>
    /// Set by Init and read by every request, so Init must run before any button is clicked.
    /// </summary>
    UIParams _uiParams;
    string nickName;
    void Start()
    {
        normalSellBtn.onClick.AddListener(OnClickSell);
        goldMultipleGetBtn.onClick.AddListener(OnClickMultipleGetBtn);
        goldNormalGetBtn.onClick.AddListener(OnClickNormalGetBtn);

        nowCleanRubbishBtn.onClick.AddListener(OnClickNowCleanRubbishBtn);
        closeRubbishBtn.onClick.AddListener(OnClickCloseRubbishBtn);
    }

    /// <summary>
    /// growState picks the panel: 1 shows the gold egg, 0 the normal egg, and any other value the
    /// rubbish panel. Exactly one panel ends up active.
    /// </summary>
    public void Init(UIParams param,string nickname=null)
    {
        _uiParams = param;
        nickName = nickname;
        if(_uiParams.growState == 1)
        {
            goldEggPanel.SetActive(true);
            normalEggPanel.SetActive(false);
            rubbishPanel.SetActive(false);
            goldRedpacketpriceText.text = " " + param.eggPrice.ToString();
            // While the novice guide is unfinished, the price text shows tutorial_packet divided
            // by 10 instead of the egg price, and no flow ad is shown.
            if (!GameMain.GetInstance().isCompleteNoviceGuide)
            {
                goldRedpacketpriceText.text = " " + (GameMain.GetInstance().GetGameData().guideInfo.tutorial_packet / 10).ToString();
            }
            else
            {
                MySentManager.GetInstance().ShowFlowAd("");
            }
            // The plain get button is hidden and shown again after two seconds, so at first only
            // the double option is offered.
            goldNormalGetBtn.gameObject.SetActive(false);
            LeanTween.delayedCall(2f, () =>
            {
                goldNormalGetBtn.gameObject.SetActive(true);
            });
        }
        else if (_uiParams.growState == 0)
        {
            normalEggPanel.SetActive(true);
            goldEggPanel.SetActive(false);
            rubbishPanel.SetActive(false);
            normalRedpacketpriceText.text = "X " + param.eggPrice.ToString();
            // An interstitial is used only when one reports ready; otherwise a flow ad is shown
            // instead.
            if (MySentManager.GetInstance().isReadyToShow("instl"))
            {
                GameCtrl.GetInstance().CheckShowInsterAD(param.pos.ToString());
            }
            else
            {
                MySentManager.GetInstance().ShowFlowAd("");
            }
        }
        else
        {
            normalEggPanel.SetActive(false);
            goldEggPanel.SetActive(false);
            rubbishPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Sells without an ad: cost is 0 and is_ad is false. The target route depends on isSelfHome,
    /// and a friend's home also sends the stored nickname.
    /// </summary>
    public void OnClickSell()
    {
       
        isPlayVideo = false;
        JSONObject js = new JSONObject();
        js.AddField("token", GameMain.GetInstance().GetGameData().playerInfo.token);
        js.AddField("uid", GameMain.GetInstance().GetGameData().playerInfo.uid);
        // pos and egg_type come from _uiParams, so they describe the egg that Init was given.
        js.AddField("pos", _uiParams.pos);
        js.AddField("egg_type", _uiParams.growState);
        js.AddField("is_ad", isPlayVideo);
        js.AddField("cost", 0);

        if (GameMain.GetInstance().isSelfHome)
        {
            js.AddField("ip", "192.168.1.1");


            MySentManager.GetInstance().PostRequest("game/egg/gainsell", js, (jo) =>
            {
                if (jo != null && jo["code"].ToInt() == 0)
                {
                    Debug.Log("---------------------egg_GAINSELL- jo " + jo);
                    // The panel closes first, and then the close handler gets the sellSuccess type
                    // and the reply's data.
                    GameCtrl.GetInstance().CloseEggCollectUI();
                    _uiParams._closeHandler(AppleCollectUICloseType.sellSuccess, jo["data"]);

                    // The first-participation event is logged once per device, because the flag is
                    // set to 1 and saved to PlayerPrefs. The completion event is logged on every
                    // sale.
                    if (!Convert.ToBoolean(TDManager.GetInstance().isParttakeNormalEgg))
                    {
                        TDManager.GetInstance().isParttakeNormalEgg = 1;
                        PlayerPrefs.SetInt("isParttakeNormalEgg", TDManager.GetInstance().isParttakeNormalEgg);
                        MySentManager.GetInstance().reportAppLog("parttake_normalEgg");
                    }
                    MySentManager.GetInstance().reportAppLog("complete_normalEgg");
                    // After each successful sale the egg count is raised and saved, in both the
                    // own-home and friend branches.
                    GameMain.GetInstance().eggCount += 1;
                    PlayerPrefs.SetInt("eggCount", GameMain.GetInstance().eggCount);

                }
                else
                {
                    // A non-zero code and a transport error both end with the generic toast and a
                    // closed panel.
                    GameMain.GetInstance().OpenToast();
                    GameCtrl.GetInstance().CloseEggCollectUI();
                }
            }, (error) =>
            {
                GameMain.GetInstance().OpenToast();
                GameCtrl.GetInstance().CloseEggCollectUI();
                Debug.Log("当前鸡蛋未卖出 " + error);
            });
        }
        else
        {
            // nickName comes from Init's optional argument, which defaults to null.
            js.AddField("nickname", nickName);
            MySentManager.GetInstance().PostRequest("game/egg/stealsell", js, (jo) =>
            {
                if (jo["code"].ToInt() == 0)
                {
                    Debug.Log("---------------------egg_GAINSELL- jo " + jo);
                    // A steal refreshes FriendManager's copy of the friend's eggs from data and
                    // redraws them. It then reads sold_packet and cool_time from the top level of
                    // the reply.
                    FriendManager.GetInstance().UpdateFriendEggs(jo["data"]);
                    GameMain.GetInstance().RefreshEggs(FriendManager.GetInstance().EggList);
                    GameCtrl.GetInstance().CloseEggCollectUI();
                    GameCtrl.GetInstance().OpenReceiveCompleteUI(jo["sold_packet"].ToString());
                    FriendManager.GetInstance().RefreshCoolTime(jo["cool_time"].ToInt());
                    GameMain.GetInstance().eggCount += 1;
                    PlayerPrefs.SetInt("eggCount", GameMain.GetInstance().eggCount);
                }
                else
                {
                    GameMain.GetInstance().OpenToast();
                    GameCtrl.GetInstance().CloseEggCollectUI();
                }
            }, (error) =>
            {
                GameMain.GetInstance().OpenToast();
                GameCtrl.GetInstance().CloseEggCollectUI();
            });
        }
    }

    /// <summary>
    /// Sends the same request as OnClickSell from the gold panel without an ad. The only difference
    /// is that it logs the gold-egg events and uses their first-time flag.
    /// </summary>
    void OnClickNormalGetBtn()
    {
        isPlayVideo = false;
        JSONObject js = new JSONObject();
        js.AddField("token", GameMain.GetInstance().GetGameData().playerInfo.token);
        js.AddField("uid", GameMain.GetInstance().GetGameData().playerInfo.uid);
        js.AddField("pos", _uiParams.pos);
        js.AddField("egg_type", _uiParams.growState);
        js.AddField("is_ad", isPlayVideo);
        js.AddField("cost", 0);
      

        if (GameMain.GetInstance().isSelfHome)
        {
            js.AddField("ip", "192.168.1.1");
           

            MySentManager.GetInstance().PostRequest("game/egg/gainsell", js, (jo) =>
            {
                if (jo != null && jo["code"].ToInt() == 0)
                {
                    Debug.Log("---------------------egg_GAINSELL- jo " + jo);
                    GameCtrl.GetInstance().CloseEggCollectUI();
                    _uiParams._closeHandler(AppleCollectUICloseType.sellSuccess, jo["data"]);

                    // isParttakeGoldEgg is shared with MultipleGetSuccess, so the gold first-time
                    // event fires once, whichever gold path comes first.
                    if (!Convert.ToBoolean(TDManager.GetInstance().isParttakeGoldEgg))
                    {
                        TDManager.GetInstance().isParttakeGoldEgg = 1;
                        PlayerPrefs.SetInt("isParttakeGoldEgg", TDManager.GetInstance().isParttakeGoldEgg);
                        MySentManager.GetInstance().reportAppLog("parttake_goldEgg");
                    }
                    MySentManager.GetInstance().reportAppLog("complete_goldEgg");
                    GameMain.GetInstance().eggCount += 1;
                    PlayerPrefs.SetInt("eggCount", GameMain.GetInstance().eggCount);

                }
                else
                {
                    GameMain.GetInstance().OpenToast();
                    GameCtrl.GetInstance().CloseEggCollectUI();
                    Debug.Log("网络链接错误");
                }
            }, (error) =>
            {
                GameMain.GetInstance().OpenToast();
                GameCtrl.GetInstance().CloseEggCollectUI();
                Debug.Log("当前鸡蛋未卖出 " + error);
            });
        }
        else
        {
            js.AddField("nickname", nickName);


            MySentManager.GetInstance().PostRequest("game/egg/stealsell", js, (jo) =>
            {
                if (jo["code"].ToInt() == 0)
                {
                    Debug.Log("---------------------egg_GAINSELL- jo " + jo);
                    FriendManager.GetInstance().UpdateFriendEggs(jo["data"]);
                    GameMain.GetInstance().RefreshEggs(FriendManager.GetInstance().EggList);

                    GameCtrl.GetInstance().CloseEggCollectUI();
                    GameCtrl.GetInstance().OpenReceiveCompleteUI(jo["sold_packet"].ToString());
                    FriendManager.GetInstance().RefreshCoolTime(jo["cool_time"].ToInt());
                    GameMain.GetInstance().eggCount += 1;
                    PlayerPrefs.SetInt("eggCount", GameMain.GetInstance().eggCount);
                }
                else
                {
                    GameMain.GetInstance().OpenToast();
                    GameCtrl.GetInstance().CloseEggCollectUI();
                }
            }, (error) =>
            {
                GameMain.GetInstance().OpenToast();
                GameCtrl.GetInstance().CloseEggCollectUI();
            });
        }
    }

    void OnClickMultipleGetBtn()
    {
       // During the novice guide no request is sent. The help step advances, the full
       // tutorial_packet is shown as received, and the panel closes.
       if(!GameMain.GetInstance().isCompleteNoviceGuide)
        {
            HelpUI.GetInstance().CheckHelp(HelpUI.HelpState.HelpStep5, null);
            goldRedpacketpriceText.text = " " + (GameMain.GetInstance().GetGameData().guideInfo.tutorial_packet / 10).ToString();
            GameCtrl.GetInstance().OpenReceiveCompleteUI(GameMain.GetInstance().GetGameData().guideInfo.tutorial_packet.ToString());
            GameCtrl.GetInstance().CloseEggCollectUI();
        }
        else
        {
            // After the guide, the double option needs egg_gain_rate_times above zero. At zero or
            // below, a toast appears and no ad plays.
            if(GameMain.GetInstance().GetGameData().config.egg_gain_rate_times <= 0 )
            {
                GameCtrl.GetInstance().OpenToastUI("翻倍领取次数已用完！！");
                return;
            }

            isPlayVideo = true;
            JSONObject js = new JSONObject();
            js.AddField("pos", "multipleget");
            // Only one callback is passed, and MultipleGetSuccess receives the ad's result JSON.
            MySentManager.GetInstance().ADVideo(js, MultipleGetSuccess);
        }


        
    }
  
    /// <summary>
    /// Sends the doubled claim with is_ad true. Example: an ad result holding reward 3 makes the
    /// request carry cost 3; without a reward field, no cost field is sent.
    /// </summary>
    void MultipleGetSuccess(JSONObject json)
    {
        JSONObject js = new JSONObject();
        js.AddField("token", GameMain.GetInstance().GetGameData().playerInfo.token);
        js.AddField("uid", GameMain.GetInstance().GetGameData().playerInfo.uid);
        js.AddField("pos", _uiParams.pos);
        js.AddField("egg_type", _uiParams.growState);
        js.AddField("is_ad", isPlayVideo);
        if (json.HasField("reward"))
        {
            js.AddField("cost", json["reward"]);
        }
      

        if (GameMain.GetInstance().isSelfHome)
        {
            js.AddField("ip", "192.168.1.1");
            

            MySentManager.GetInstance().PostRequest("game/egg/gainsell", js, (jo) =>
            {
                if (jo != null && jo["code"].ToInt() == 0)
                {
                    // The ad result JSON, not the reply's data, goes to the close handler.
                    // sold_packet and egg_gain_rate_times are copied into it only when the reply's
                    // data holds both.
                    if (jo["data"].HasField("sold_packet") && jo["data"].HasField("egg_gain_rate_times"))
                    {
                        json.AddField("sold_packet", jo["data"]["sold_packet"]);
                        json.AddField("egg_gain_rate_times", jo["data"]["egg_gain_rate_times"]);
                    }
                    Debug.Log("---------------------egg_GAINSELL- jo " + jo);
                    GameCtrl.GetInstance().CloseEggCollectUI();
                    _uiParams._closeHandler(AppleCollectUICloseType.sellSuccess, json);
                    if (!Convert.ToBoolean(TDManager.GetInstance().isParttakeGoldEgg))
                    {
                        TDManager.GetInstance().isParttakeGoldEgg = 1;
                        PlayerPrefs.SetInt("isParttakeGoldEgg", TDManager.GetInstance().isParttakeGoldEgg);
                        MySentManager.GetInstance().reportAppLog("parttake_goldEgg");
                    }
                    MySentManager.GetInstance().reportAppLog("complete_goldEgg");
                    GameMain.GetInstance().eggCount += 1;
                    PlayerPrefs.SetInt("eggCount", GameMain.GetInstance().eggCount);
                }
                else
                {
                    GameMain.GetInstance().OpenToast();
                    GameCtrl.GetInstance().CloseEggCollectUI();
                }
            }, (error) =>
            {
                GameMain.GetInstance().OpenToast();
                GameCtrl.GetInstance().CloseEggCollectUI();
                Debug.Log("当前鸡蛋未卖出 " + error);
            });
        }
        else
        {
            js.AddField("nickname", nickName);
           

            MySentManager.GetInstance().PostRequest("game/egg/stealsell", js, (jo) =>
            {
                if (jo["code"].ToInt() == 0)
                {
                    Debug.Log("---------------------egg_GAINSELL- jo " + jo);
                    // In a friend's home the remaining double count is lowered locally by one. In
                    // the own-home branch the close handler gets egg_gain_rate_times from the
                    // reply instead.
                    GameMain.GetInstance().GetGameData().config.egg_gain_rate_times -= 1;
                    FriendManager.GetInstance().UpdateFriendEggs(jo["data"]);
                    GameMain.GetInstance().RefreshEggs(FriendManager.GetInstance().EggList);

                    GameCtrl.GetInstance().CloseEggCollectUI();
                    GameCtrl.GetInstance().OpenReceiveCompleteUI(jo["sold_packet"].ToString());
                    FriendManager.GetInstance().RefreshCoolTime(jo["cool_time"].ToInt());
                    GameMain.GetInstance().eggCount += 1;
                    PlayerPrefs.SetInt("eggCount", GameMain.GetInstance().eggCount);
                }
                else
                {
                    GameMain.GetInstance().OpenToast();
                    GameCtrl.GetInstance().CloseEggCollectUI();
                }
            }, (error) =>
            {
                GameMain.GetInstance().OpenToast();
                GameCtrl.GetInstance().CloseEggCollectUI();
            });
        }
    }

    void OnClickCloseRubbishBtn()
    {
        GameCtrl.GetInstance().CloseEggCollectUI();
    }

    /// <summary>
    /// Rubbish clearing needs an ad first. If the ad fails, a toast shows the error and no request
    /// is sent.
    /// </summary>
    void OnClickNowCleanRubbishBtn()
    {
        JSONObject js = new JSONObject();
        js.AddField("pos", "cleanrubbish");
        isPlayVideo = true;
        MySentManager.GetInstance().ADVideo(js, (res) => {

            Debug.Log("---------- OnClickedWeedingADVideo");
            CleanRubbishSuccess();
        }, (err) => {
            GameCtrl.GetInstance().OpenToastUI("清除失败：" + err);
        });
    }

    /// <summary>
    /// Always posts to gainsell with the ip field, whatever isSelfHome holds. On success it only
    /// closes the panel and calls the close handler, with no event logging and no change to the egg
    /// count.
    /// </summary>
    private void CleanRubbishSuccess()
    {
        JSONObject js = new JSONObject();
        js.AddField("token", GameMain.GetInstance().GetGameData().playerInfo.token);
        js.AddField("uid", GameMain.GetInstance().GetGameData().playerInfo.uid);
        js.AddField("ip", "192.168.1.1");
        js.AddField("pos", _uiParams.pos);
        js.AddField("egg_type", _uiParams.growState);
        // The garbage is cleared only after its ad was watched.
        js.AddField("is_ad", isPlayVideo);
        js.AddField("cost", 0);
        MySentManager.GetInstance().PostRequest("game/egg/gainsell", js, (jo) =>
        {
            if (jo != null && jo["code"].ToInt() == 0)
            {
                Debug.Log("---------------------egg_GAINSELL- jo " + jo);
                GameCtrl.GetInstance().CloseEggCollectUI();
                _uiParams._closeHandler(AppleCollectUICloseType.sellSuccess, jo["data"]);
            }
            else
            {
                GameMain.GetInstance().OpenToast();
                GameCtrl.GetInstance().CloseEggCollectUI();
            }
        }, (error) =>
        {
            GameMain.GetInstance().OpenToast();
            GameCtrl.GetInstance().CloseEggCollectUI();
            Debug.Log("清理垃圾未完成 " + error);
        });
    }
}
