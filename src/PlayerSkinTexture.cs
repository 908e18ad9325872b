/*
 * Serializable pair of a player skin type and its texture.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSkinTexture
{
    public Enums.PlayerSkinType skin;
    public Texture2D texture;
}
