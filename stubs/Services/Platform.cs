// Stand-ins for the outside services: the platform sign-in (Integration, none here), its callbacks,
// analytics and level statistics (they print what they would send), special offers (none: unpaid)
// and the anti-cheat helper (WasHacked stays false; a stack of member names for load reports).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Integration
{
    public static void Init() { Debug.Log("Integration: no platform sign-in here"); }
}

/// <summary>What the platform calls back. UpdateBoosterButton takes the game's SpellKind.</summary>
public static class IntegrationCallbacks
{
    public static Action OnPaymentSystemInit;
    public static Action OnProgressReady;
    public static Action OnLoginFailed;
    public static Action OnConnectionFailed;
    public static Action OnRubiesChanged;
    public static Action OnLoadFromBackup;
    public static Action OnFriendsReceived;
    public static Action ShowGiftsAndBonusesPopup;
    public static Delegate UpdateBoosterButton;
}

public static class ZenmerexHelper
{
    public static void SendEventHit(string category, string action, string label, int value)
    {
        Debug.Log("analytics event: " + category + "/" + action + "/" + label + "/" + value);
    }

    public static void SendAppScreenHit(string screenName) { Debug.Log("analytics screen: " + screenName); }
}

public static class LevelStat
{
    public static void CollectLevelStat(int levelIndexTotal, int score, int stars, string lostReason, bool won, bool replay, int usedBoosters, int startingRubies, int rubiesSpent, int rubiesNow)
    {
        Debug.Log(string.Format("level stat: level {0} score {1} stars {2} lost '{3}' won {4} replay {5} boosters {6} rubies {7}{8:+0;-0;+0} = {9}",
            levelIndexTotal, score, stars, lostReason, won, replay, usedBoosters, startingRubies, rubiesSpent, rubiesNow));
    }
}

public enum SpecialSaleZone
{
    WIN
}

public static class SpecialSaleManager
{
    public static void Trigger(SpecialSaleZone zone) { Debug.Log("special sale " + zone + ": no offer (unpaid)"); }
}

public static class PintHelper
{
    public static bool WasHacked;
    static readonly Stack<string> memberNames = new Stack<string>();

    public static void PushMemberName(string name) { memberNames.Push(name); }
    public static void PopMemberName() { memberNames.Pop(); }
}
