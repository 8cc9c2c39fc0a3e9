// Stand-in for the C# side of a native Android plug-in (a device): it prints the toast and the alert
// a user would see. The user's taps on the alert's buttons come in through onAlertButtonClicked and
// onAlertNegativeButtonClicked, the shape of src/IAlertViewListener.cs, and raise the static events.
using System;

public class UnityAndroidExtras
{
    public static UnityAndroidExtras instance = new UnityAndroidExtras();

    public static event Action onAlertViewButtonClicked;
    public static event Action onAlertViewNegativeButtonClicked;

    public void Init() { }

    public void makeToast(string text, int duration) => Console.WriteLine("toast: " + text);

    public void alert(string text, string okText) => Console.WriteLine($"alert: {text} [{okText}]");

    public void alert(string text, string okText, string cancelText) => Console.WriteLine($"alert: {text} [{okText}] [{cancelText}]");

    public void onAlertButtonClicked(string s) => onAlertViewButtonClicked?.Invoke();

    public void onAlertNegativeButtonClicked(string s) => onAlertViewNegativeButtonClicked?.Invoke();
}
