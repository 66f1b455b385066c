/*
 * Counts video ads watched on the current level in a lazily created singleton; moving to another
 * level clears the counts first.
 */
using UnityEngine;

public class UserBehaviour
{
    /// <summary>
    /// Created with the first Instance access, so it is null until then.
    /// </summary>
    public static UserBehabiourInfo UserInfo;

    static UserBehaviour instance = null;

    public static UserBehaviour Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UserBehaviour();
                UserInfo = new UserBehabiourInfo();
            }

            return instance;
        }
    }

    public void Reset()
    {
        UserInfo.openShopCount = 0;
        UserInfo.watchVideoCount = 0;
    }

    public void RecordWacthVideoCnt(int level)
    {
        // Example: two videos at level 5 and then one at level 6 leave the count at 1.
        if (level != UserInfo.currentLevel)
        {
            Reset();
        }

        UserInfo.currentLevel = level;
        UserInfo.watchVideoCount++;
    }

    public int GetLevelVideoCnt()
    {
        return UserInfo.watchVideoCount;
    }
}

public class UserBehabiourInfo
{
    public int currentLevel;
    public int watchVideoCount;
    public int openShopCount;
}
