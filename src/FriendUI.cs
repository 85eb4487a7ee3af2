/*
 * Rebuilds the friend list each time the panel is enabled, cloning the friendItem prefab under
 * parent once per friend.
 */
using UnityEngine;

public class FriendUI : MonoBehaviour
{
    public FriendItem friendItem;
    public Transform parent;

    private void OnEnable()
    {
        InitData();
    }

    /// <summary>Rebuilds the list: one FriendItem a friend.</summary>
    public void InitData()
    {
        // The old rows are removed first so that reopening the panel does not stack a second set
        // of rows.
        parent.children.ConvertAll(t => t.gameObject).ForEach(Destroy);
        foreach (FriendInfo info in FriendManager.GetInstance().friendList.ToArray())
        {
            Instantiate(friendItem, parent).InitFriendItem(info, this);
        }
    }
}
