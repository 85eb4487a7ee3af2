/*
 * A scene singleton, set in Awake, that other classes reach through GetInstance to show or hide
 * panels and set their texts; GetInstance gives null before Awake. Start wires the four menu
 * buttons. The accelerate button goes through OpenAccelerateUI, which needs GameMain's instance,
 * while the other three only activate their panel. Toasts hide themselves after a delay through
 * Invoke, and insert-ad requests are passed on to MySentManager.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Opens and closes the game's panels.</summary>
public class GameCtrl : MonoBehaviour
{
    static GameCtrl instance;
    public AccelerateUI accelerateUI;
    public ClockInUI clockInUI;
    public EggCollectUI eggCollectUI;
    public FriendUI friendUI;
    public AccountCancellationUI accountCancellationUI;
    public GameObject mainUI;
    public GameObject lowBar;
    public GameObject homeUI;
    public GameObject stealEggUI;
    public GameObject gameMenuUI;
    public GameObject toastUI;
    public GameObject receiveCompleteUI;
    public Text toastText;
    public Text receiveCompleteText;
    public Text stealEggNameText;
    public Button accelerateBtn;
    public Button clockInBtn;
    public Button friendBtn;
    public Button accountCancellationBtn;

    void Awake()
    {
        instance = this;
    }

    public static GameCtrl GetInstance()
    {
        return instance;
    }

    void Start()
    {
        accelerateBtn.onClick.AddListener(OpenAccelerateUI);
        // These three only activate their panels, so each panel's own OnEnable does any setup; for
        // example, FriendUI rebuilds its list there.
        clockInBtn.onClick.AddListener(() => clockInUI.gameObject.SetActive(true));
        friendBtn.onClick.AddListener(() => friendUI.gameObject.SetActive(true));
        accountCancellationBtn.onClick.AddListener(() => accountCancellationUI.gameObject.SetActive(true));
    }

    public void OpenAccelerateUI()
    {
        // The panel is activated before Init, so any OnEnable on it runs before it receives the
        // config and the login flag.
        accelerateUI.gameObject.SetActive(true);
        accelerateUI.Init(GameMain.GetInstance().GetGameData().config, GameMain.GetInstance().isLogin);
    }

    public void CloseAccelerateUI()
    {
        accelerateUI.gameObject.SetActive(false);
    }

    public void CloseClockInUI()
    {
        clockInUI.gameObject.SetActive(false);
    }

    public void OpenEggCollectUI(UIParams egg, string nickname)
    {
        eggCollectUI.gameObject.SetActive(true);
        eggCollectUI.Init(egg, nickname);
    }

    public void CloseEggCollectUI()
    {
        eggCollectUI.gameObject.SetActive(false);
    }

    public void CloseFriendUI()
    {
        friendUI.gameObject.SetActive(false);
    }

    public void OpenHomeUI()
    {
        homeUI.SetActive(true);
    }

    public void CloseMainUI()
    {
        mainUI.SetActive(false);
    }

    public void CloseLowBar()
    {
        lowBar.SetActive(false);
    }

    public void OpenStealEggUI(FriendInfo info)
    {
        stealEggNameText.text = info.nickname;
        stealEggUI.SetActive(true);
    }

    /// <summary>Shows msg and hides it after 2 s.</summary>
    public void OpenToastUI(string msg)
    {
        toastText.text = msg;
        toastUI.SetActive(true);
        // Cancelling first restarts the 2 s timer. A toast shown at 0 s and another at 1.5 s both
        // stay up until 3.5 s, instead of the second one hiding at 2 s.
        CancelInvoke("CloseToastUI");
        Invoke("CloseToastUI", 2f);
    }

    void CloseToastUI()
    {
        toastUI.SetActive(false);
    }

    public void OpenReceiveCompleteUI(string amount)
    {
        receiveCompleteText.text = amount;
        receiveCompleteUI.SetActive(true);
    }

    public void CheckShowInsterAD(string pos)
    {
        MySentManager.GetInstance().ShowInsterAD(pos);
    }
}
