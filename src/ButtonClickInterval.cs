using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While enabled, each click makes the button not interactable for interval seconds, then interactable
/// again.
/// </summary>
public class ButtonClickInterval : MonoBehaviour
{
    public float interval = 1f;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            if (enabled)
            {
                GetComponent<Button>().interactable = false;
                Invoke("Restore", interval);
            }
        });
    }

    void Restore()
    {
        if (enabled)
        {
            GetComponent<Button>().interactable = true;
        }
    }
}
