/*
 * Fills one barrage entry with a clock-in record's name and its clock-in time, set inside a fixed
 * prefix text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarrageItem : MonoBehaviour
{
    public Image bgImage;
    public Image icon;
    public Text nameText;
    public Text timeText;

    public Sprite[] sprites;

    bool isClickInSuccess = false;

    public void InitData(ClockInName info)
    {
        nameText.text = info.clockInname;
        timeText.text = string.Format("打卡时间：{0}", info.clockInTime);
    }
}
