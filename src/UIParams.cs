using System;

/// <summary>An egg: the type of every egg list and what the collect panel is opened with.</summary>
[Serializable]
public class UIParams
{
    public int growState;
    public float eggPrice;
    public int pos;
    public Action<AppleCollectUICloseType, JSONObject> _closeHandler;
}
