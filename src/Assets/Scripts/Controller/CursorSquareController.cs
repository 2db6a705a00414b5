/*
 * Moves a grid-snapped highlight square with the mouse during a level. Each frame it places the
 * square at WorldPosToGirdMedium of the cursor, hides it while the pointer is over UI, and tints
 * it while the left button is held. Level load switches the square on in its normal colour, and
 * disabling the UI switches it off.
 */
using UnityEngine;

public class CursorSquareController : MonoBehaviour
{
    [Header("预选框")]
    public GameObject cursorSquare;//预选框游戏对象
    public Color normalSquareColor;//预选框平时颜色
    public Color clickSquareColor;//鼠标点击时的颜色

    public bool useCursorSquare;//是否启用预选框
    //控制关卡是否已经开始,关卡未开始时无法建造
    private bool levelStarted;
    private void Update()
    {
        if (!useCursorSquare) return;
        //将预选框跟随鼠标移动
        cursorSquare.transform.position = MapDataManager.Instance.WorldPosToGirdMedium(CursorManager.Instance.MouseWorldPos);
        
        //判断鼠标 是否落在UI上
        if (CursorManager.Instance.InteractWithUI())
        {
            cursorSquare.SetActive(false);
        }
        else
        {
            cursorSquare.SetActive(true);
        }

        // GetMouseButton stays true while the button is held, so the click colour lasts until the
        // release frame restores the normal one.
        if (Input.GetMouseButton(0))
        {
            cursorSquare.GetComponent<SpriteRenderer>().color = clickSquareColor;
        }

        if (Input.GetMouseButtonUp(0))
        {
            cursorSquare.GetComponent<SpriteRenderer>().color = normalSquareColor;
        }
    }


    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        ResetData();
        useCursorSquare = true;
        cursorSquare.SetActive(true);
        cursorSquare.GetComponent<SpriteRenderer>().color = normalSquareColor;
        //关卡开始
        levelStarted = true;
    }

    public void OnEnableUIEvent(LevelData_SO levelData)
    {
    }

    //关卡结束时 关闭
    public void OnDisableUIEvent(bool isVictory)
    {
        useCursorSquare = false;
        cursorSquare.SetActive(false);
        levelStarted = false;
    }

    public void OnLevelOverEvent(bool isVictory)
    {
    }


    public void ResetData()
    {
    }
}
