// Stand-in for the phone's platform bridge (ads, video ads, Flurry analytics, feature views): nothing is
// ever ready to show, analytics calls and show/close calls write one log line, and the SDK level is 19
// (Android 4.4), at which the video buttons show.
// Billing answers every purchase unpaid; only a test's own call of PayNextPurchase makes the next one paid.
using System;
using UnityEngine;

public static class Platform
{
    public enum ScreenType { Pause }

    public static int AndroidSDK = 19;

    static bool payNext;

    public static void PlatformInit() { Debug.Log("Platform: init"); payNext = false; }

    public static void PayNextPurchase() { payNext = true; }

    public static void Purchase(string product, Action<bool> answer)
    {
        bool paid = payNext;
        payNext = false;
        Debug.Log("Platform: purchase " + product + (paid ? " paid" : " unpaid"));
        answer(paid);
    }

    public static bool IsVideoReady() { return false; }
    public static bool IsFullScreenReady() { return false; }

    public static void ShowFullScreen() { Debug.Log("Platform: show full-screen ad"); }
    public static void CloseFullScreen() { Debug.Log("Platform: close full-screen ad"); }
    public static void ShowFeatureView(ScreenType screen) { Debug.Log("Platform: show feature view " + screen); }
    public static void CloseFeatureView() { Debug.Log("Platform: close feature view"); }

    public static void FlurryCraft(int itemId) { Flurry("Craft", itemId); }
    public static void FlurryDungeonEnter(int dungeon) { Flurry("DungeonEnter", dungeon); }
    public static void FlurryDungeonSuccess(int dungeon) { Flurry("DungeonSuccess", dungeon); }
    public static void FlurryMission(int mission) { Flurry("Mission", mission); }
    public static void FlurryMountBuy(int mount) { Flurry("MountBuy", mount); }
    public static void FlurryMountTame(int mount) { Flurry("MountTame", mount); }
    public static void FlurryPurchaseJump(int jumpType) { Flurry("PurchaseJump", jumpType); }
    public static void FlurryTutorialEnter(int tutorial) { Flurry("TutorialEnter", tutorial); }
    public static void FlurryTutorialNext(int tutorial) { Flurry("TutorialNext", tutorial); }
    public static void FlurryTutorialStay(int tutorial) { Flurry("TutorialStay", tutorial); }
    public static void FlurryTutorialQuit(int tutorial) { Flurry("TutorialQuit", tutorial); }

    static void Flurry(string evt, int arg) { Debug.Log("Flurry: " + evt + " " + arg); }
}
