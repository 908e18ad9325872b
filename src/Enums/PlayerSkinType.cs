/*
 * Player skins numbered 0 to 15 in declaration order, with Classic at 0 as the default.
 */
namespace Enums
{
  public enum PlayerSkinType
  {
    Classic,
    JackBlonde,
    JackBrown,
    FlappyBird,
    Mario,
    Elsa,
    Pony,
    Batman,
    Hulk,
    Flash,
    BlackMage,
    Cow,
    UltraCow,
    Wil,
    SailorMoon,
    Richy
  }
}
