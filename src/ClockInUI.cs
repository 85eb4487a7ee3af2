/*
 * Plays a barrage of clock-in names each time the panel is enabled. A coroutine spawns one entry
 * from ClockInManager's name list every 0.5 to 2 seconds, slides it across and destroys it. index
 * tracks the next name and is reset on disable, so each opening replays the list from its first
 * entry. The back button closes the panel through GameCtrl.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClockInUI : MonoBehaviour
{
    public Text titleText;
    public Text stageText;
    public Text stageNumText;
    public Text moneyText;
    public Text peopleText;


    public Button signInNowBtn;
    public Button clockInBtn;
    public Button backBtn;
    public Text ruleText;


    public GameObject ruleObj;
    public GameObject clockInObj;
    public Text clockInSuccessText;

    Vector2[] rowPositions = new Vector2[] { new Vector2(900f, -100f), new Vector2(900f, -300f), new Vector2(900f, -500f) };
    public GameObject barrageItem;
    public Transform parent;

    int index = 0;

    void Start()
    {
        backBtn.onClick.AddListener(OnClickBackBtn);
    }

    private void OnEnable()
    {
        StartCoroutine(CreateBarrage());
    }

    private void OnDisable()
    {
        index = 0;
    }
  

    void OnClickSignInNowBtn()
    {

    }

    void OnClickClockInBtn()
    {

    }

    void OnClickBackBtn()
    {
        GameCtrl.GetInstance().CloseClockInUI();
    }

    IEnumerator CreateBarrage()
    {
        while (index < ClockInManager.GetInstance().nameList.Count)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2f));
            GameObject obj = Instantiate(barrageItem, parent);
            // Rows cycle with index: entries 0, 1 and 2 sit at y -100, -300 and -500, and entry 3
            // goes back to -100. Each entry moves from x 900 to -900 in 2 seconds and is then
            // destroyed.
            obj.transform.localPosition = rowPositions[index % rowPositions.Length];
            obj.GetComponent<BarrageItem>().InitData(ClockInManager.GetInstance().nameList[index]);
            LeanTween.moveLocalX(obj, -900, 2f).setOnComplete(() =>
            {
                Destroy(obj);
            });
            index += 1;
        }
    }

}
