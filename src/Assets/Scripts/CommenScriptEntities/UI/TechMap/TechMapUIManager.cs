/*
 * Coordinates the tech-map item buttons. RefreshItemButton destroys every line under lineParent,
 * then refreshes each ItemSelectButton in the scene. The buttons redraw their dependency lines
 * through FindPosition and DrawLine. The refresh runs in Start and again after each purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechMapUIManager : MonoBehaviour
{
    public GameObject drawImagePrefab;
    public Transform lineParent;
    public RectTransform content;

    public void Awake(){
        
    }
    public void OnEnable()
    {
        
    }

    public void OnDisable()
    {
       
    }
    public void Start()
    {
        RefreshItemButton();
    }

    public void RefreshItemButton()
    {
        // Iterates from the last child backwards while destroying the children.
        for (int i = lineParent.childCount - 1; i >= 0; i--)
            Destroy(lineParent.GetChild(i).gameObject);
        foreach (var item in FindObjectsOfType<ItemSelectButton>())
        {
            item.Refresh();
        }
    }

    /// <summary>
    /// Returns the first button whose item matches, or Vector2.zero when none does; DrawLine then
    /// draws nothing.
    /// </summary>
    public Vector2 FindPosition(Items itemType)
    {
        foreach (var item in FindObjectsOfType<ItemSelectButton>())
        {
            if (item.Items == itemType)
            {
                return item.transform.position;
            }
        }
        return Vector2.zero;
    }

    public Image DrawLine(Vector2 a, Vector2 b, Transform parent)
    {
        if (b == Vector2.zero)
        {
            return null;
        }
        Image img = Instantiate(drawImagePrefab).GetComponent<Image>();
        float distance = Vector2.Distance(a, b);

        // The bar is rotated by the signed angle between a − b and the left axis, so its length
        // runs along the segment between the two points.
        float angle = Vector2.SignedAngle(a - b, Vector2.left);

        // Centred on the midpoint, stretched to the distance between the points, and five units
        // thick.
        img.GetComponent<RectTransform>().anchoredPosition = (a + b) / 2.0f;
        img.GetComponent<RectTransform>().sizeDelta = new Vector2(distance, 5);

        img.transform.localRotation = Quaternion.AngleAxis(-angle, Vector3.forward);
        img.transform.SetParent(parent);

        return img;
    }
}
