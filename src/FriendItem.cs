/*
 * One row of the friend list. InitFriendItem stores the friend record and the owning FriendUI,
 * loads the avatar, and starts a one-second timer that counts the record's cool_time and
 * expire_time down in place. The steal button is blocked while cool_time is above zero. Otherwise
 * it asks for the friend's eggs, and on success it switches the screens to that friend's home.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FriendItem : MonoBehaviour
{
    public Image headIcon;
    public Text nameText;
    public Text countDownText;
    public Button stealEggBtn;

    FriendInfo info;

    FriendUI friendUI;

    void Start()
    {
        stealEggBtn.onClick.AddListener(OnClickStealEggBtn);
    }

    void OnClickStealEggBtn()
    {
        // cool_time is lowered every second by RefreshTimeDown, so the block lifts once it reaches
        // zero.
        if (info.cool_time > 0)
        {
            GameCtrl.GetInstance().OpenToastUI("冷却时间未到，不能偷蛋");
            return;
        }
        JSONObject js = new JSONObject();
        js.AddField("token", GameMain.GetInstance().GetGameData().playerInfo.token);
        js.AddField("uid", GameMain.GetInstance().GetGameData().playerInfo.uid);
        js.AddField("nickname", info.nickname);

        RequestUtils.Request("game/egg/stealegg/info",js, JumpStealEggUI,(errorCode,err)=> {
            Debug.Log("偷蛋失败：" + err);
        });
    }

    /// <summary>
    /// Swaps the friend list for the steal screen, loads FriendManager's egg list from the reply
    /// and redraws it. It then clears isSelfHome, which EggCollectUI checks to choose stealsell
    /// over gainsell.
    /// </summary>
    private void JumpStealEggUI(JSONObject jo =null)
    {
        GameCtrl.GetInstance().OpenHomeUI();
        GameCtrl.GetInstance().CloseFriendUI();
        GameCtrl.GetInstance().CloseMainUI();
        GameCtrl.GetInstance().CloseLowBar();
        GameCtrl.GetInstance().OpenStealEggUI(info);
        GameCtrl.GetInstance().gameMenuUI.SetActive(true);
        GameMain.GetInstance().ShowOrHideChickenText(false);
        FriendManager.GetInstance().UpdateFriendEggs(jo);
        GameMain.GetInstance().RefreshEggs(FriendManager.GetInstance().EggList);

        GameMain.GetInstance().isSelfHome = false;
        if (!Convert.ToBoolean(TDManager.GetInstance().isParttakeStealEgg))
        {
            TDManager.GetInstance().isParttakeStealEgg = 1;
            PlayerPrefs.SetInt("isParttakeStealEgg", TDManager.GetInstance().isParttakeStealEgg);
            MySentManager.GetInstance().reportAppLog("parttake_stealEgg");
        }
    }

    public void InitFriendItem(FriendInfo friendInfo,FriendUI friendUi)
    {
        friendUI = friendUi;
        info = friendInfo;
        if (!string.IsNullOrEmpty(friendInfo.avatar))
        {
            MySentManager.GetInstance().LoadImageByURL(friendInfo.avatar, (s) =>
            {
                // Runs when the avatar load returns, and both the sprite and headIcon are checked
                // before use.
                if (s != null && headIcon != null)
                {
                    headIcon.sprite = s;
                }
            });
        }
        if (nameText != null)
        {
            nameText.text = friendInfo.nickname;
        }

        countDownText.text = "";
        if (countDownText != null)
        {
            // Any earlier countdown is cancelled first, so reusing the item for another friend
            // keeps a single one-second timer.
            if (IsInvoking("RefreshTimeDown"))
            {
                CancelInvoke("RefreshTimeDown");
            }
            countDownText.text = "";
            InvokeRepeating("RefreshTimeDown", 0f, 1f);
        }
    }

    void RefreshTimeDown()
    {
        // Both values fall by one on each tick, and the text shows cool_time after the decrement.
        // When expire_time reaches zero for a friend of type 1, the friend is removed by nickname
        // and the list is rebuilt through FriendUI.InitData.
        info.cool_time -= 1;
        info.expire_time -= 1;

        countDownText.text = Constant.FormatTime(info.cool_time);
        if(info.expire_time <=0 && info.friends_type == 1)
        {
            FriendManager.GetInstance().RemoveFriend(info.nickname);
            friendUI.InitData();
        }
    }

}
