/*
 * Flag bits 24 to 26 for flipping and rotating tiles. These bits never overlap the low 24 bits, so
 * they can be combined with bitwise OR.
 */
using UnityEngine;

[System.Flags]
public enum tk2dTileFlags
{
  None = 0,
  FlipX = 1 << 24,
  FlipY = 1 << 25,
  Rot90 = 1 << 26,
}
