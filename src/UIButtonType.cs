/// <summary>
/// Button roles for tabs, item actions, purchases and closing, with None at 0.
/// </summary>
public enum UIButtonType
{
  None,
  PowerupTab,
  SkinsTab,
  LevelTab,
  ActivateItem,
  BuyItem,
  Purchase,
  ClosePopup,
  CloseMenu
}
