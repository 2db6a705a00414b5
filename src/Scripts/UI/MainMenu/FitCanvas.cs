/*
 * On Start, sets the CanvasScaler to match height or width depending on how the screen's aspect
 * ratio compares with the reference resolution.
 */
using UnityEngine;
using UnityEngine.UI;

public class FitCanvas : MonoBehaviour
{
    public void Start()
    {
        AutoFitCanvas(GetComponent<CanvasScaler>());
    }

    public void AutoFitCanvas(CanvasScaler canvasScaler)
    {
        float standardRatio = canvasScaler.referenceResolution.x / canvasScaler.referenceResolution.y;
        // The cast avoids integer division. For example, a 1920x1080 reference gives 1.78 and a
        // 2560x1080 screen gives 2.37, so height is matched.
        float screenRatio = (float)Screen.width / Screen.height;
        if (standardRatio <= screenRatio) // 如果参照物的横纵比不大于屏幕的横纵比，依照高度对齐
        {
            canvasScaler.matchWidthOrHeight = 1f;
        }
        else // 反之，依照宽度对齐
        {
            canvasScaler.matchWidthOrHeight = 0;
        }
    }
}
