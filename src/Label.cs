/*
 * Colors a UILabel from MenuManager's TextColors list, using the entry for its type when Active or
 * the InactiveText entry when Inactive. It also runs in edit mode. A static label applies its
 * color once, on enable, and then removes this component.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Label : MonoBehaviour
{
    public enum States { Active, Inactive }
    public enum Types { NormalText, PearlsText, GemsText, SpeedUpsText, InactiveText, CategoryText, DarkText, RealMoneyText, TextBarTitleText, MenuOptionText, ObjectiveText, UnitsText, NegativeText, PositiveText, FacebookText, PearlsLightText, NPCText, ItemText };
    [SerializeField] private Types type;
    private States state;
    [SerializeField] private bool isStatic = true;

    private UILabel label;

    private void OnEnable()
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
        if (label == null)
        {
            // The UILabel is looked up lazily and cached until a static label clears it.
            label = GetComponent<UILabel>();
        }

        switch (state)
        {
            case States.Active:
                Manager<MenuManager>.Instance.TextColors.Find(c => c.Type == type).UpdateLabel(label);
                break;
            case States.Inactive:
                Manager<MenuManager>.Instance.TextColors.Find(c => c.Type == Label.Types.InactiveText).UpdateLabel(label);
                break;
        }

        // DestroyImmediate removes only this component, and it works in edit mode too; the UILabel
        // keeps the color it was given.
        if (isStatic)
        {
            label = null;
            DestroyImmediate(this);
        }
    }
}
