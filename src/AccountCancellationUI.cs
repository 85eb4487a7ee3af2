/*
 * Shows an account-cancellation dialog. Both close buttons only hide it. The cancel button asks
 * MySentManager to remove the account when it reports a login, and otherwise shows a toast for
 * guest players.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccountCancellationUI : MonoBehaviour
{
    public Button closeBtn;
    public Button closeBigBtn;
    public Button accountCancellationBtn;
    private void Start()
    {
        closeBtn.onClick.AddListener(() =>
        {
            this.transform.gameObject.SetActive(false);
        });

        closeBigBtn.onClick.AddListener(() =>
        {
            this.transform.gameObject.SetActive(false);
        });

        accountCancellationBtn.onClick.AddListener(()=> {
            AccountCancellation();
        });
    }

    void AccountCancellation()
    {
        Debug.Log("-------------------AccountCancellation");
        if(MySentManager.GetInstance().IsLogin())
        {
            MySentManager.GetInstance().RemoveAccount();
        }
        else
        {
            GameCtrl.GetInstance().OpenToastUI("游客，不能注销账号");
        }
    }
}
