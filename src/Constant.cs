using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Singleton for the ads and links. A rewarded video's reward comes back through
/// RewardNode.RewardSuccess, which invokes videoRewarded.
/// </summary>
public class Constant : MonoBehaviour
{
    public static Constant instance;

    public UnityEvent videoRewarded;

    void Awake()
    {
        instance = this;
    }

    public void openVideo()
    {
        RewardedVideoAd.Show();
    }

    public void moreGame()
    {
        Game.instance.btnMoreGames();
    }

    // Политика конфиденциальности
    public void clickYS()
    {
        Game.instance.btnPolicy();
    }

    public void exit()
    {
        Application.Quit();
    }
}
