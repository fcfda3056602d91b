/*
 * Shows the terms popup. In Start it wires either the CN or the default pair of link buttons to
 * open the two public URL fields, choosing by the current localization language. The agree button
 * raises OnApproved and destroys the popup.
 */
using System;
using ColorGarden.Load.View;
using UnityEngine;
using UnityEngine.UI;

public class TermsPopup : MonoBehaviour, ITermsPopup
{
    // EN Links
    [SerializeField] private Button _privacyPolicy;
    [SerializeField] private Button _termsOfService;
    
    // CN Links
    [SerializeField] private Button _privacyPolicyCN;
    [SerializeField] private Button _termsOfServiceCN;
    
    // Button
    [SerializeField] private Button _agreeButton;
    
    // URL address
    public string TermsOfServiceURL;
    public string PrivacyPolicyURL;

    public event Action OnApproved;

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    private void Start()
    {
        // With no LocalizationManager instance the default buttons are wired; the other language's
        // buttons never get listeners.
        if (LocalizationManager.instance != null && LocalizationManager.instance.CurrentLanguage == "CN")
        {
            _privacyPolicyCN.onClick.AddListener(OnPrivacyPolicy);
            _termsOfServiceCN.onClick.AddListener(OnTermsOfService);
        }
        else
        {
            _privacyPolicy.onClick.AddListener(OnPrivacyPolicy);
            _termsOfService.onClick.AddListener(OnTermsOfService);
        }

        _agreeButton.onClick.AddListener(OnAgree);
    }

    private void OnTermsOfService()
    {
        Application.OpenURL(TermsOfServiceURL);
    }

    private void OnPrivacyPolicy()
    {
        Application.OpenURL(PrivacyPolicyURL);
    }

    private void OnAgree()
    {
        // The event fires before Destroy, and Destroy takes effect at the end of the frame, so
        // handlers still see the popup object.
        OnApproved.SafeInvoke(true);
        Destroy(gameObject);
    }
}
