/*
 * Pairs a label type with a color, which UpdateLabel applies to a label unless that label is null.
 */
using System;
using UnityEngine;

[Serializable]
public class TextColor
{
    [SerializeField] private Label.Types type;
    [SerializeField] private Color color;

    public Label.Types Type { get { return type; } set { type = value; } }
    public Color Color { get { return color; } set { color = value; } }

    public void UpdateLabel(UILabel label)
    {
        if (label != null)
        {
            label.color = color;
        }
    }
}
