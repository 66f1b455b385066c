using UnityEngine;
using UnityEngine.UI;

public class ItemContainer : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        var grid = GetComponent<GridLayoutGroup>();
        float aspectRatio;
        aspectRatio = (float) Screen.width / (float) Screen.height;
        // Exact float equality only holds for a true 4:3 screen such as 768×1024. Other sizes
        // leave the grid alignment as it was.
        if (aspectRatio == 0.75f)
        {
            grid.childAlignment = TextAnchor.UpperCenter;
        }
    }
}
