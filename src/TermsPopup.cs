/*
 * Terms popup that is shown until the player agrees. Agreement is stored as 1 under the
 * TermsAgreement player pref, and Awake destroys the popup when it finds that value. The two link
 * buttons open the URLs set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;


public class TermsPopup : MonoBehaviour
{
    [SerializeField] private Button _privacyPolicy;
    [SerializeField] private Button _termsOfService;
    [SerializeField] private Button _agreeButton;

    public string TermsOfServiceURL;
    public string PrivacyPolicyURL;
    
    private void Awake()
    {
        if (PlayerPrefs.GetInt("TermsAgreement", 0) == 1)
            Destroy(gameObject);
    }

    private void Start()
    {
        _privacyPolicy.onClick.AddListener(OnPrivacyPolicy);
        _termsOfService.onClick.AddListener(OnTermsOfService);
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
        PlayerPrefs.SetInt("TermsAgreement", 1);
        Destroy(gameObject);
    }
}
