using System.ComponentModel;
using UnityEngine;

/// <summary>
/// A window that GameManager draws while it is the top layer. Pressing one of its buttons sets
/// Buttons to that button's caption, which GameManager watches.
/// </summary>
public class GuiWindow : INotifyPropertyChanged
{
    private string _buttons;

    public event PropertyChangedEventHandler PropertyChanged;

    public string Buttons
    {
        get { return _buttons; }
        set
        {
            _buttons = value;
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Buttons"));
        }
    }

    protected void Button(Rect rect, string caption)
    {
        if (GUI.Button(rect, caption.ToGuiContentTemp())) Buttons = caption;
    }

    protected static Rect Centered(float width, float height)
    {
        return new Vector2(width, height).PositionFixed(Vector2.zero, GuiExtensions.AnchorType.MiddleCenter);
    }
}
