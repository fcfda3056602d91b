/*
 * Serializable record of a decoration's name, sprite, assigned level and premium flag.
 */
using UnityEngine;

[System.Serializable]
public class DecorationData {
    public string Name;
    public Sprite Sprite;
    public string AssignedToLevel;
    public bool isPremium;

    public DecorationData() {
    }
}
