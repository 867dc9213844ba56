/*
 * Colour-themed button that re-skins its background and label whenever it is enabled or its type
 * or state changes. It takes its colours from the MenuManager's ButtonColors entry whose Type
 * matches. Pressed also shifts the shadow and the label, and a static button removes its own
 * component after the first update. ButtonColor holds one such colour set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Button : UIObject
{
    public enum States
    {
        Active = 0,
        Inactive,
        Pressed
    }

    public enum Types
    {
        LightBlueButton = 0,
        OrangeButton,
        GreenButton,
        FacebookButton,
        InactiveButton
    }

    [SerializeField] private bool isStatic;
    [SerializeField] private Types type;
    [SerializeField] private UISprite background;
    [SerializeField] private UISprite backgroundShadow;
    [SerializeField] private UILabel label;

    [SerializeField] private Vector3 pressedLabelOffset = new Vector3(0, 2, 0);

    /// <summary>
    /// Captured on the first update in play mode and used to undo the pressed offsets.
    /// </summary>
    private Vector3 baseShadowPosition;
    private Vector3 baseLabelOffset;

    private States state;



    public bool IsActive
    {
        get { return state == States.Active; }
    }

    public override void InitializeBase()
    {
        base.InitializeBase();
    }

    void OnEnable()
    {
        UpdateGraphics();
    }

    public void UpdateType(Types type)
    {
        this.type = type;
        UpdateGraphics();
    }

    public void UpdateState(States state)
    {
        this.state = state;
        UpdateGraphics();
    }

    private void UpdateGraphics()
    {
        //Reset Pressed Graphics
        if (Application.isPlaying)
        {
            // A zero shadow position doubles as "not captured yet", so a shadow actually placed at
            // zero is re-read on each update.
            if (baseShadowPosition == Vector3.zero)
            {
                baseShadowPosition = backgroundShadow.cachedTransform.localPosition;
                baseLabelOffset = label.cachedTransform.localPosition;
            }

            backgroundShadow.cachedTransform.localPosition = baseShadowPosition;
            label.cachedTransform.localPosition = baseLabelOffset;
        }

        //Change State
        switch (state)
        {
            // Inactive always uses the InactiveButton colours whatever the type; Active and
            // Pressed use the button's own type.
            case States.Active:
                Manager<MenuManager>.Instance.ButtonColors.Find(c => { return c.Type == type; }).UpdateButton(background, label);
            break;
            
            case States.Inactive:
                Manager<MenuManager>.Instance.ButtonColors.Find(c => { return c.Type == Types.InactiveButton; }).UpdateButton(background, label);
            break;

            case States.Pressed:
            Manager<MenuManager>.Instance.ButtonColors.Find(c => { return c.Type == type; }).UpdateButton(background, label, true);
            // Mirrors the shadow offset: a base shadow at (0, -3, 0) moves to (0, 3, 0). The label
            // shifts by pressedLabelOffset, which is 2 units up by default.
            backgroundShadow.cachedTransform.localPosition = baseShadowPosition * -1;
            label.cachedTransform.localPosition = baseLabelOffset + pressedLabelOffset;
            break;
        }

        // For a static button the colours are applied once, then the references are dropped and
        // this component is destroyed, leaving the sprites as they are.
        if (isStatic)
        {
            background = null;
            label = null;
            DestroyImmediate(this);
        }
    }
}

[System.Serializable]
public class ButtonColor
{
    [SerializeField] private Button.Types type;

    [SerializeField] private Color color;
    [SerializeField] private Color pressedColor;
    [SerializeField] private Color textColor;

    public Button.Types Type
    {
        get { return type; }
        set { type = value; }
    }

    public Color Color
    {
        get { return color; }
        set { color = value; }
    }

    public Color PressedColor
    {
        get { return pressedColor; }
        set { pressedColor = value; }
    }

    public Color TextColor
    {
        get { return textColor; }
        set { textColor = value; }
    }

    /// <summary>
    /// A null sprite or label is skipped. The label gets textColor in every state; only the sprite
    /// switches to pressedColor.
    /// </summary>
    public void UpdateButton(UISprite sprite, UILabel label, bool isPressed = false)
    {
        if (sprite != null)
        {
            sprite.color = isPressed ? pressedColor : color;
        }

        if (label != null)
        {
            label.color = textColor;
        }
    }
}
