/*
 * Receives reward callbacks and forwards them. A finished video fires Constant's videoRewarded
 * event, and a purchase goes to the MyReward component on the object named RewardNode.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
#pragma warning disable 618
public class RewardNode : MonoBehaviour
{
    void Start()
    {
    }

    public void RewardSuccess() {
        Constant.instance.videoRewarded.Invoke();
    }
    public void buySuccess()
    {
        GameObject.Find("RewardNode").GetComponent<MyReward>().buySuccess();
    }
    /// <summary>
    /// Replaces all videoRewarded listeners with an empty one before opening a video.
    /// </summary>
    private void test() {
        Constant.instance.videoRewarded.RemoveAllListeners();
        Constant.instance.videoRewarded.AddListener(delegate
        {
        });
        Constant.instance.openVideo();
    }
    
}
