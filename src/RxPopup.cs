/*
 * Shows the ads offer. init fills both texts from LanguageController and activates the popup; yes
 * starts a rewarded video through Constant.instance and hides the popup.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ads offer: yes plays a rewarded video, close only hides the popup.
/// </summary>
public class RxPopup : MonoBehaviour
{
    public Text text;
    public Button btnYes;
    public Text yesText;
    public Button btnClose;

    void Awake()
    {
        // AddTo(this) ends both subscriptions when the popup is destroyed.
        btnYes.OnClickAsObservable().Subscribe(_ =>
        {
            Constant.instance.openVideo();
            gameObject.SetActive(false);
        }).AddTo(this);

        btnClose.OnClickAsObservable().Subscribe(_ =>
        {
            gameObject.SetActive(false);
        }).AddTo(this);
    }

    public void init(int type, int num)
    {
        text.text = LanguageController.GetString("video");
        yesText.text = LanguageController.GetString("yes");
        gameObject.SetActive(true);
    }
}
