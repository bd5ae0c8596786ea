/*
 * Serializable record of an edited skin's name, id, cost, ownership, unlock material and size.
 */
using UnityEngine;

[System.Serializable]
public class SkinEditedInfo
{
    public string name;
    public bool bought;
    public int id;
    public int cost;
    public bool unlocked;
    public Material unlockMaterial;
    public float height = 1.0f;
    public float width = 1.0f;
}
