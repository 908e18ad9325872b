/*
 * Pairs an NGUI widget with an integer depth. Assigning the struct copies the depth, while the
 * widget reference stays shared.
 */
using UnityEngine;

public struct HighlightedItem
{
  public UIWidget item;
  public int depth;
}
