/*
 * A level button that, on click, checks hearts, stores its chapter and level in LevelManager
 * through the list, then opens the level.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡列表中，按钮count=01 02 03 04 05 06 07 08
/// </summary>
public class LevelItem : MonoBehaviour
{
    public int chapter;
    public Text count;
    
    private LevelList levelList;
    // Start is called before the first frame update
    private void Start()
    {
        // Assumes LevelList sits exactly four parents above the button.
        levelList = transform.parent.parent.parent.parent.GetComponent<LevelList>();
    }

    public void GoToThisLevel()
    {
        SoundManager.ClickSound();
        
        if (WalletManager.Instance.Hearts <= 0&&!WalletManager.Instance.IsHeartsInfinite())
        {
            DialogUtil.ShowDialog("EnergyDialog");
            return;
        }
        
        // The level comes from the two-digit label, e.g. "03" gives 3.
        levelList.SetCurrentLevel(chapter, int.Parse(count.text));
        SceneNavigator.GotoLevel(chapter,LevelManager.Instance.CurrentLevel);
        //点击前往关卡按钮
        FirebaseAnalyticsUtil.recordUserBehavior("List_click");
    }
}
