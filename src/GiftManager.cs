/*
 * Lazily created singleton that decides, from the level number, whether a reward button appears
 * and which gift the win page gives.
 */
using System;
using UnityEngine;

public class GiftManager
{
    private static GiftManager instance = null;

    public static GiftManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GiftManager();
            }
            return instance;
        }
    }

    public GiftManager()
    {
    }

    public bool IsShowRewardButton(int level)
    {
        // Example: level 17 has last digit 7, so the button shows. A negative level gives a
        // negative remainder and never matches.
        int lastDigit = level % 10;
        return lastDigit == 2 || lastDigit == 4 || lastDigit == 7 || lastDigit == 9;
    }

    public GiftType GetWinpageGiftType(int displayLevel)
    {
        if (displayLevel >= 12)
        {
            // From level 12, values 0–29 of 0–99 give a spin reward (30%) and the rest give coins.
            int v = UnityEngine.Random.Range(0, 100);
            if (v < 30)
            {
                //from 12, it starts giving carbet spin
                return GiftType.SpinReward;
            }
            else if (v < 100)
            {
                return GiftType.Coin;
            }
        }

        // Levels below 12 always get coins.
        return GiftType.Coin;
    }
}
