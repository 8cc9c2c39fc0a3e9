// Stand-in for the rewarded-video ad SDK (an ad service): it prints that a video plays, and when the
// video ends, a frame later, reports the reward to the game as the native SDK does.
using System;
using UnityEngine;

public static class RewardedVideoAd
{
    public static void Show()
    {
        Console.WriteLine("ad: rewarded video");
        Engine.Schedule(TimeSpan.Zero, 1, () => GameObject.Find("RewardNode").SendMessage("RewardSuccess"));
    }
}
