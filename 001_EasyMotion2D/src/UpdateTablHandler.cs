/*
 * Builds a scrolling upgrade table for one building type. PopulateTable sets the title and reads
 * the player's level for that building. It clones the matching hidden header template under the
 * header point, then clones that header once per cost-data row under the item point. The row whose
 * index equals the level is highlighted. OnTableReposition later shifts the scroll panel toward
 * that row.
 */
using UnityEngine;
public class UpdateTablHandler : MonoBehaviour
{
    [SerializeField] private Transform m_HeaderGoldMine;
    [SerializeField] private Transform m_HeaderTower;
    [SerializeField] private Transform m_HeaderStable;
    [SerializeField] private Transform m_HeaderWalls;
    [SerializeField] private Transform m_HeaderRoad;
    [SerializeField] private Transform m_HeaderLandscape;
    [SerializeField] private Transform m_ItemPoint;
    [SerializeField] private Transform m_HeaderPoint;
    [SerializeField] private UILabel m_Headerlabel;
    
    /// <summary>
    /// Compared against the zero-based row index, so level 0 highlights the first row.
    /// </summary>
    private int m_CurrentLevel = 1;

    private void Awake()
    {
        // Hides every template so that only cloned copies are ever seen.
        TransformTools.SetActiveRecursively(m_HeaderGoldMine.gameObject, false);
        TransformTools.SetActiveRecursively(m_HeaderTower.gameObject, false);
        TransformTools.SetActiveRecursively(m_HeaderStable.gameObject, false);
        TransformTools.SetActiveRecursively(m_HeaderWalls.gameObject, false);
        TransformTools.SetActiveRecursively(m_HeaderRoad.gameObject, false);
        TransformTools.SetActiveRecursively(m_HeaderLandscape.gameObject, false);
    }

    private void Start()
    {
    }

    //点击事件
    private void OnBackClick()
    {
        Destroy(gameObject);
    }
    
    /// <summary>
    /// A building value outside these six cases leaves obj null, and obj.gameObject then throws.
    /// </summary>
    private Transform CreateHeader(EBuildings bld) //创建Item
    {
        Transform obj = null;
        switch (bld)
        {
            case EBuildings.tower:
                obj = m_HeaderTower;
                break;
            case EBuildings.stable:
                obj = m_HeaderStable;
                break;
            case EBuildings.landscape:
                obj = m_HeaderLandscape;
                break;
            case EBuildings.wall:
                obj = m_HeaderWalls;
                break;
            case EBuildings.road:
                obj = m_HeaderRoad;
                break;
            case EBuildings.golden_mine:
                obj = m_HeaderGoldMine;
                break;
        }
        // The template is activated only while it is copied, so the clone comes out active, and it
        // is hidden again right after.
        TransformTools.SetActiveRecursively(obj.gameObject, true);
        Transform newItem = (Transform) Instantiate(obj);
        newItem.parent = m_HeaderPoint;
        newItem.localScale = obj.localScale;
        newItem.localPosition = obj.localPosition;
        TransformTools.SetActiveRecursively(obj.gameObject, false);
        return newItem;
    }

    internal void PopulateTable(EBuildings bld)
    {
        EBuildings building = bld;
        m_Headerlabel.text = World.GetBuildingName(building);
        m_CurrentLevel = World.Instance.Character.GetBuildingIndex(building);
        Transform data = CreateHeader(building);
        TableManager.TableData tableData = TableManager.GetCostData(building);
        if (tableData != null && tableData.HTMLTable != null && tableData.HTMLTable.Count > 0 &&
            tableData.HTMLTable.Count > 0)
            for (int i = tableData.HTMLTable.Count, idx = 0; idx < i; idx++)
            {
                // Rows are cloned from the active header copy, not from the hidden template, so
                // they need no activation.
                Transform item = (Transform) Instantiate(data);
                if (item != null)
                {
                    // Zero-padding keeps names in numeric order when compared as text, e.g. idx 7
                    // gives "Item_07", which sorts before "Item_10".
                    item.name = "Item_" + idx.ToString().PadLeft(2, '0');
                    item.parent = m_ItemPoint;
                    item.localScale = data.localScale;
                    item.localPosition = Vector3.zero;
                    // The drag forwarder and the solid collider let the rows be dragged to scroll
                    // the panel.
                    item.gameObject.AddComponent<UIDragPanelContents>();
                    BoxCollider boxColliter = NGUITools.AddWidgetCollider(item.gameObject);
                    boxColliter.isTrigger = false;
                    UpTableItemHandler handler = item.GetComponent<UpTableItemHandler>();
                    string[] str = tableData.HTMLTable[idx].ToArray();
                    string sprite = "c_whi";
                    // Only the row at the current level gets the green sprite; all others stay
                    // white.
                    if (m_CurrentLevel == idx)
                    {
                        sprite = "c_gre";
                    }
                    handler.Init(str, sprite);
                }
            }
        m_ItemPoint.GetComponent<UITable>().Reposition(true);
        m_ItemPoint.GetComponent<UITable>().onReposition = OnTableReposition;
    }
    
    private void OnTableReposition()
    {
        Vector3 pos = m_ItemPoint.parent.localPosition;
        // The panel is left alone when it already sits at y = 0.
        if (pos.y != 0)
        {
            pos.y = 0;
            if (m_CurrentLevel > 3)
            {
                // With level 5 the panel moves to (5 - 2) * 48 = 144; levels 0 to 3 reset it to 0.
                pos.y = (m_CurrentLevel - 2f) * 48f;
            }
            m_ItemPoint.parent.localPosition = pos;
            Vector4 v4 = m_ItemPoint.parent.GetComponent<UIPanel>().clipRange;
            // The clip window moves the opposite way, so the visible region stays where it was on
            // screen.
            v4.y = -pos.y;
            m_ItemPoint.parent.GetComponent<UIPanel>().clipRange = v4;
        }
    }
}
