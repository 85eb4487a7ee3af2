/*
 * Gives the object a random sprite once. On each enable it tilts to a random z angle from -90 to
 * 89 over one second, and two seconds later it goes back to the pool without its Rigidbody. Any
 * pending hide is cancelled before a new one is scheduled.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;

public class Energy : MonoBehaviour
{ 
    public Image image;
    public Sprite[] spriteArr;

    private void Start()
    {
        image.sprite = spriteArr[UnityEngine.Random.Range(0,spriteArr.Length)];
    }

    private void OnEnable()
    {
        LeanTween.rotate(gameObject, new Vector3(0f, 0f, UnityEngine.Random.Range(-90, 90)), 1f);
        if (IsInvoking("HideObj"))
        {
            CancelInvoke("HideObj");
        }
        Invoke("HideObj", 2f);
    }

    void HideObj()
    {
        ObjectPool.instance.PutObject(gameObject, 0.5f);
        Destroy(gameObject.GetComponent<Rigidbody>());
    }
}
