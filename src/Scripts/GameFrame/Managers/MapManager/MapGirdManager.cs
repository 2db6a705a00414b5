/*
 * Draws the map's grid as one continuous LineRenderer polyline when a level loads. The edges come
 * from MapDataManager's LeftBound and UpBound, and the size from its Width and Height.
 */
using UnityEngine;


public class MapGirdManager : MonoBehaviour
{
    [Header("地图网格绘制")]
    public LineRenderer lineRenderer;   //用于绘制网格（使用 各个点，关键点，绘制）

    /// <summary>
    /// The inspector field is overwritten with this object's own LineRenderer.
    /// </summary>
    private void Awake()
    {
        //注册线段渲染器
        lineRenderer = gameObject.GetComponent<LineRenderer>();
    }

    public void OnLevelLoadedEvent(LevelData_SO levelData)
    {
        DrawSquare();
    }

    /// <summary>
    /// 清除显示
    /// </summary>
    public void ClearSquare()
    {
        // With zero positions nothing is drawn. DrawSquare then grows the count two points at a
        // time from zero.
        lineRenderer.positionCount = 0;     //清除所有关键点
    }

    /// <summary>
    /// 绘制空白地图的方法
    /// </summary>
    public void DrawSquare()
    {
        // Clearing first means a redraw never keeps points from an earlier map.
        ClearSquare();
        //左边界,上边界
        float LeftBond = Singleton<MapDataManager>.Instance.LeftBound;
        float UpBond = Singleton<MapDataManager>.Instance.UpBound;

        //使用关键点绘制的.
        int index = 0;
        // step alternates each line's direction, so every line starts where the previous one
        // ended. The joining segment then lies on a border line instead of cutting across cells.
        // Width 2 gives three vertical lines: down, up, down.
        int step = 1;
        //绘制竖线
        for (int i = 0; i <= Singleton<MapDataManager>.Instance.Width; i++)
        {
            // The vertical loop draws Width + 1 lines, one for each column edge.
            if (step == 1)
            {
                lineRenderer.positionCount += 2;
                lineRenderer.SetPosition(index++, new Vector2(LeftBond + i, UpBond));     //渲染器对象 设置这个点的v2数据
                lineRenderer.SetPosition(index++, new Vector2(LeftBond + i, UpBond - Singleton<MapDataManager>.Instance.Height));
                step = -1;
            }
            else
            {
                lineRenderer.positionCount += 2;
                lineRenderer.SetPosition(index++, new Vector2(LeftBond + i, UpBond - Singleton<MapDataManager>.Instance.Height));
                lineRenderer.SetPosition(index++, new Vector2(LeftBond + i, UpBond));     //渲染器对象 设置这个点的v2数据
                step = 1;
            }
        }
        //绘制横线 
        for (int i = 0; i <= Singleton<MapDataManager>.Instance.Height; i++)
        {
            // step carries over from the vertical loop, so the first horizontal line starts from
            // the side where the last vertical line ended. Height + 1 lines are drawn.
            if (step == 1)
            {
                lineRenderer.positionCount += 2;
                lineRenderer.SetPosition(index++, new Vector2(LeftBond, UpBond - i));
                lineRenderer.SetPosition(index++, new Vector2(LeftBond + Singleton<MapDataManager>.Instance.Width, UpBond - i));
                step = -1;
            }
            else
            {
                lineRenderer.positionCount += 2;
                lineRenderer.SetPosition(index++, new Vector2(LeftBond + Singleton<MapDataManager>.Instance.Width, UpBond - i));
                lineRenderer.SetPosition(index++, new Vector2(LeftBond, UpBond - i));
                step = 1;
            }
        }
    }

}
