/*
 * Inspector-editable reward amounts: a gem count and a powerup value.
 */
using UnityEngine;

[System.Serializable]
public class Rewards
{
    public int Gems;
    public int Powerup;


}
