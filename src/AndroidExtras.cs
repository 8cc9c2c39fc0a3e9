/*
 * Wraps the UnityAndroidExtras singleton so that scene UI can show toasts and alert dialogs with
 * one or two buttons, and logs which alert button was pressed. The click handlers are attached
 * while the component is enabled and detached when it is disabled, so a disabled copy does not log
 * clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidExtras : MonoBehaviour {

    void OnEnable()
    {
        UnityAndroidExtras.onAlertViewButtonClicked += onAlertButtonClicked;
        UnityAndroidExtras.onAlertViewNegativeButtonClicked += onAlertNegativeButtonClicked;
    }

    void OnDisable()
    {
        // remove all the event handlers
        UnityAndroidExtras.onAlertViewButtonClicked -= onAlertButtonClicked;
        UnityAndroidExtras.onAlertViewNegativeButtonClicked -= onAlertNegativeButtonClicked;
    }

    // Use this for initialization
    void Start()
    {
        // Start runs after OnEnable, so the handlers are already subscribed when Init is called.
        UnityAndroidExtras.instance.Init();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void showToast(string text)
    {
        UnityAndroidExtras.instance.makeToast(text, 1);
    }

    public void showAlertDialog(string alertText, string okText)
    {
        UnityAndroidExtras.instance.alert(alertText, okText);
    }

    /// <summary>
    /// This overload adds a cancel button, whose click reaches onAlertNegativeButtonClicked.
    /// </summary>
    public void showAlertDialog(string alertText, string okText, string cancelText)
    {
        UnityAndroidExtras.instance.alert(alertText, okText, cancelText);
    }
    
    public void onAlertButtonClicked()
    {
        Debug.Log("positive clicked");
    }

    public void onAlertNegativeButtonClicked()
    {
        Debug.Log("negative clicked");
    }

}
