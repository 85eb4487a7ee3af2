// Stand-in for Unity's UnityEngine.UI: Text, Image and Button, which print what they would show.
using UnityEngine.Events;

namespace UnityEngine.UI;

public class Text : Component
{
    string shown;

    public string text
    {
        get => shown;
        set
        {
            if (shown != value)
            {
                shown = value;
                Engine.Print("Text " + gameObject.path + " = \"" + value + "\"");
            }
        }
    }
}

public class Image : Component
{
    Sprite shown;

    public Sprite sprite
    {
        get => shown;
        set
        {
            shown = value;
            Engine.Print("Image " + gameObject.path + " = " + value?.name);
        }
    }
}

public class Button : Component
{
    public UnityEvent onClick = new UnityEvent();
    public bool interactable = true;

    internal override Component Clone()
    {
        Button copy = (Button)base.Clone();
        // The copy gets no listeners at all; Unity's Instantiate keeps persistent inspector
        // listeners.
        copy.onClick = new UnityEvent();
        return copy;
    }
}
