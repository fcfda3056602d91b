/*
 * At Start, activates every target when the manager's current language equals Language and
 * deactivates them otherwise; without a manager, nothing changes. It runs only once, so later
 * language changes are not applied.
 */
using UnityEngine;

public class LocalizedGameObject : MonoBehaviour
{
    public string Language = "EN";//Default
    public GameObject[] targets;

    void Start()
    {
        if (LocalizationManager.instance == null) return;

        if (LocalizationManager.instance.CurrentLanguage != Language)
        {
            for (int i = 0; i < targets.Length; ++i)
            {
                targets[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < targets.Length; ++i)
            {
                targets[i].SetActive(true);
            }
        }
    }
}
