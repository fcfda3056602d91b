/*
 * Fills the required TextAdapter once, at Start, with the localized value for key; if no
 * LocalizationManager instance exists at that moment, the text stays unchanged.
 */
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Core.HyperEngine.Scripts.Engine.Localization
{
    [RequireComponent(typeof(TextAdapter))]
    public class LocalizedText : MonoBehaviour
    {
        public string key;

        void Start()
        {
            if (LocalizationManager.instance == null) return;

            GetComponent<TextAdapter>().text = LocalizationManager.instance.GetLocalizedValue(key);
        }
    }
}
