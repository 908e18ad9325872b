/*
 * Level skins numbered 0 to 5, with Classic as the default value 0.
 */
namespace Enums
{
  public enum LevelSkinType
  {
    Classic,
    Frozen,
    Jungle,
    ExplosionBay,
    Christmas,
    PandaWall,
  }
}
