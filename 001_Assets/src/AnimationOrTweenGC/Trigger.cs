/*
 * Names fifteen trigger kinds numbered from zero; the True and False variants split hover, press,
 * activate and select by state.
 */
namespace AnimationOrTweenGC
{
  public enum Trigger
  {
    OnClick,
    OnHover,
    OnPress,
    OnHoverTrue,
    OnHoverFalse,
    OnPressTrue,
    OnPressFalse,
    OnEnable,
    OnActivate,
    OnActivateTrue,
    OnActivateFalse,
    OnDoubleClick,
    OnSelect,
    OnSelectTrue,
    OnSelectFalse
  }
}
