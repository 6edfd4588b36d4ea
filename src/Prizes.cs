/*
 * Static prize helpers that read gameManager.Instance. They store and check a gift due time in
 * obscured prefs, gift stickers at win milestones, and look up points by finishing position. Both
 * gift paths go through GiftRandomHoodSticker. It marks a random unpurchased hood sticker as
 * owned, saves and opens the gift popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class Prizes
{
    static gameManager gm { get { return gameManager.Instance; } }
    static teamClass team { get { return gameManager.Instance.team; } }

    public static void ScheduleGift(TimeSpan timeFromNow)
    {
        // Stores the due time as UTC ticks in text form, for example now plus 24 hours.
        string giftTicks = DateTime.UtcNow.Add(timeFromNow).Ticks.ToString();
        ObscuredPrefs.SetString("giftTicks", giftTicks);
    }
    public static void CheckForWinPrizes()
    {
        // The milestones are 1, then every 5 from 5 to 90. A gift is given only when the win count
        // equals one exactly.
        int[] winsArray = new int[] {1, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60, 65, 70, 75, 80, 85, 90};
        int winCount = gameManager.Instance.team.multiplayerWins;

        foreach (int wins in winsArray)
        {
            if (wins == winCount)
            {
                GiftRandomHoodSticker();
                break;
            }
        }
    }
    public static void CheckForGifts()
    {
        string giftTicksString = ObscuredPrefs.GetString("giftTicks");
        if (string.IsNullOrEmpty(giftTicksString))
        {
            return;
        }

        // The stored text must be a tick count as written by ScheduleGift. The gift is given once
        // that time has passed; otherwise the remaining wait is logged.
        long giftTicks = long.Parse(giftTicksString);
        long nowTicks = DateTime.UtcNow.Ticks;
        if (giftTicks < nowTicks)
        {
            GiftRandomHoodSticker();
        }
        else
        {
            TimeSpan giftWaitTimeRemaining = TimeSpan.FromTicks(giftTicks - nowTicks);
            Debug.Log("Played too early to receive gift. Needed to wait " + giftWaitTimeRemaining + " longer.");
        }
    }

    public static int GetPoints(List<int> lapStandings)
    {
        int points = 0;

        if (lapStandings.Count > 0)
        {
            int standing = lapStandings[lapStandings.Count - 1];
            int index = team.track - 1;
            // Indexes the track's points table by final standing − 1. There is no clamping here,
            // so the standing must fall within the table.
            points = gm.tracks[index].points[standing - 1];
        }

        return points;
    }

    static void GiftRandomHoodSticker()
    {
        // Null when every hood sticker is already owned, which skips the gift.
        StickerDatabase.Sticker giftedSticker = StickerDatabase.Instance.IsAllHoodStickersPurchased() ? null : StickerDatabase.Instance.RandomUnpurchasedHoodSticker();
        if (giftedSticker == null)
        {
            Debug.Log("Cannot gift a sticker because they are all purchased already");
        }
        else
        {
            giftedSticker.purchased = true;
            gm.prefs.SaveGame();

            Debug.Log("Gifting player hood sticker - " + giftedSticker.name);
            gm.giftPopup.Open(giftedSticker);
        }
    }
}
