/*
 * Runs a bubble shooter board: a hexagonal grid of bubbles with random colors, a shot bubble
 * launched toward the click and a preview of the next color. One instance is stored statically so
 * GUIBubbleHandler can call GetPosition, CheckBubbles and NewShootBall. When a shot settles, its
 * grid cell is computed and stored, a flood fill finds same-colored neighbours and removes groups
 * of three or more, and a second flood fill from the top row finds bubbles still attached; the
 * rest drop away. Odd rows are shifted right by half a bubble and hold one bubble fewer.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIBubbleShootHandler : MonoBehaviour
{
  /// <summary>
  /// Indexed [column, row]; row 0 is the top row, and a null cell is empty.
  /// </summary>
  internal GUIBubbleHandler[,] BubbleGrid;
  public UISprite nextBubbleSprite;
  public int width = 8;
  public int height = 10;
  public Vector3 upperZeroPosition = Vector3.zero;
  public Vector3 bubbleSize = new Vector3(60f, 60f, 1f);
  public Transform bubblePlace;
  public GameObject bubbleBlank;
  public Vector3 startShootPosition = Vector3.zero;
  public GameObject shootBall;
  public static float c_distance;
  public static float c_maxDistance;
  private static GUIBubbleShootHandler instance;
  private int bubbleQuantity = 5;
  private int nextBall;
  private float deltax;
  private float deltay;

  public static float c_radius = 0;

  private void Awake()
  {
    GUIBubbleShootHandler.instance = this;
    TransformTools.SetActiveRecursively(this.bubbleBlank, false);
  }

  private void Start()
  {
    this.Init();
    // Random.Range with int bounds excludes the upper bound, so colors run from 1 to
    // bubbleQuantity - 1.
    this.nextBall = Random.Range(1, this.bubbleQuantity);
    this.SpawnShootBall();
    // Sphere-cast sizes are in world units, so the local bubble size is multiplied by the UI root
    // scale.
    GUIBubbleShootHandler.c_radius = this.bubbleSize.x * 0.45f * World.Instance.m_UIRoot.transform.localScale.x;
    GUIBubbleShootHandler.c_distance = this.bubbleSize.x * 0.4f * World.Instance.m_UIRoot.transform.localScale.x;
    GUIBubbleShootHandler.c_maxDistance = this.bubbleSize.x * 0.86f * World.Instance.m_UIRoot.transform.localScale.x;
    this.bubblePlace.localPosition = this.upperZeroPosition;
  }

  private void Init()
  {
    this.deltax = this.bubbleSize.x * 0.5f;
    this.deltay = -this.bubbleSize.y * 0.5f;
    this.BubbleGrid = new GUIBubbleHandler[this.width, this.height];
    // Only the top height / 2 rows are filled at start; odd rows skip their last column because
    // their half-bubble shift would push it past the edge.
    for (int y = 0; y < this.height / 2; ++y)
    {
      for (int x = 0; x < this.width; ++x)
      {
        if (y % 2 != 1 || x != this.width - 1)
        {
          int id = Random.Range(1, this.bubbleQuantity);
          this.BubbleGrid[x, y] = this.CreateBubble(x, y, id);
        }
      }
    }
  }

  private GUIBubbleHandler CreateBubble(int x, int y, int id)
  {
    GameObject gameObject = Object.Instantiate((Object) this.bubbleBlank) as GameObject;
    TransformTools.SetActiveRecursively(gameObject, true);
    gameObject.transform.parent = this.bubblePlace;
    gameObject.transform.localScale = this.bubbleSize;
    // Cell center: x = deltax + width·x, plus half a width on odd rows, and y = deltay −
    // 0.86·height·y, where 0.86 packs the rows closer for the hexagonal layout. With 60-unit
    // bubbles, cell (2, 1) lands at (180, -81.6).
    gameObject.transform.localPosition = new Vector3(this.deltax + this.bubbleSize.x * x + y % 2 * (this.bubbleSize.x * 0.5f), this.deltay - this.bubbleSize.y * 0.86f * y, -1f);
    GUIBubbleHandler guiBubbleHandler = gameObject.GetComponent<GUIBubbleHandler>();
    guiBubbleHandler.id = id;
    guiBubbleHandler.x = x;
    guiBubbleHandler.y = y;
    guiBubbleHandler.sprite.spriteName = "bubble" + id.ToString();
    return guiBubbleHandler;
  }

  public static void NewShootBall()
  {
    GUIBubbleShootHandler.instance.SpawnShootBall();
  }

  private void SpawnShootBall()
  {
    this.shootBall = Object.Instantiate((Object) this.bubbleBlank) as GameObject;
    TransformTools.SetActiveRecursively(this.shootBall, true);
    this.shootBall.name = "shootBall";
    // The shot sits under this handler until it is launched; OnClick moves it under bubblePlace,
    // which marks it as in flight.
    this.shootBall.transform.parent = this.transform;
    this.shootBall.transform.localScale = this.bubbleSize;
    this.shootBall.transform.localPosition = this.startShootPosition;
    GUIBubbleHandler component = this.shootBall.GetComponent<GUIBubbleHandler>();
    component.id = this.nextBall;
    component.sprite.spriteName = "bubble" + this.nextBall.ToString();
    this.nextBall = Random.Range(1, this.bubbleQuantity);
    this.nextBubbleSprite.spriteName = "bubble" + this.nextBall.ToString();
  }

  private void OnClick()
  {
    // A shot already on its way or snapping into the grid is not launched again.
    if (this.shootBall.transform.parent == this.bubblePlace)
      return;
    // Dividing by the UI root scale turns the world-space click into UI units before the ball's
    // position is subtracted to give the aim direction.
    Vector3 vector3 = Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition) / World.Instance.m_UIRoot.transform.localScale.x;
    vector3 = vector3 - this.shootBall.transform.localPosition;
    Vector3 localPosition = this.shootBall.transform.localPosition;
    vector3.z = localPosition.z;
    // Assigning parent keeps the world position, so the ball's local coordinates become grid
    // coordinates, which GetPosition later reads.
    this.shootBall.transform.parent = this.bubblePlace;
    this.shootBall.GetComponent<GUIBubbleHandler>().Go(vector3);
  }

  /// <summary>
  /// Maps a bubble's local position to a cell by reversing the placement formula, stores the bubble
  /// there, overwriting any occupant, and returns the cell center. Example with 60-unit bubbles:
  /// (175, -90) gives row floor(90 / 51.6) = 1, which is odd, so x shifts to 145 and the column is
  /// floor(145 / 60) = 2, returning (180, -81.6, -1).
  /// </summary>
  public static Vector3 GetPosition(GUIBubbleHandler bubble)
  {
    Vector3 localPosition = bubble.transform.localPosition;
    float distanceY = Mathf.Abs(localPosition.y);
    float posX = localPosition.x;
    int row = Mathf.FloorToInt(distanceY / (GUIBubbleShootHandler.instance.bubbleSize.y * 0.86f));
    if (row % 2 == 1)
      posX -= GUIBubbleShootHandler.instance.bubbleSize.x * 0.5f;
    int column = Mathf.FloorToInt(posX / GUIBubbleShootHandler.instance.bubbleSize.x);
    // The column is clamped to the grid, which is one cell narrower on odd rows.
    column = Mathf.Clamp(column, 0, GUIBubbleShootHandler.instance.width - 1 - row % 2);
    bubble.x = column;
    bubble.y = row;
    GUIBubbleShootHandler.instance.BubbleGrid[column, row] = bubble;
    return new Vector3(GUIBubbleShootHandler.instance.deltax + GUIBubbleShootHandler.instance.bubbleSize.x * column + row % 2 * (GUIBubbleShootHandler.instance.bubbleSize.x * 0.5f), GUIBubbleShootHandler.instance.deltay - GUIBubbleShootHandler.instance.bubbleSize.y * 0.86f * row, -1f);
  }

  public static void CheckBubbles(GUIBubbleHandler bubble)
  {
    GUIBubbleShootHandler.instance.RemoveMatches(bubble);
  }

  private void RemoveMatches(GUIBubbleHandler bubble)
  {
    List<GUIBubbleHandler> lst = new List<GUIBubbleHandler>();
    lst.Add(bubble);
    this.CollectMatches(bubble, ref lst, bubble.x, bubble.y);            
    // The group includes the shot itself, so the shot plus two neighbours of its color is enough.
    if (lst.Count >= 3)
    {
      for (int index = 0; index < lst.Count; ++index)
      {
        lst[index].DeleteBubble();
                // Cells are cleared at once so that the attachment check below no longer counts
                // removed bubbles.
                this.BubbleGrid[lst[index].x, lst[index].y] = (GUIBubbleHandler)null;
      }
    }
    lst.Clear();
    // Runs after every shot, whether or not anything matched.
    this.DropFloatingBubbles();
  }

  private void CollectMatches(
    GUIBubbleHandler bubble,
    ref List<GUIBubbleHandler> lst,
    int x,
    int y)
  {
    // Hex neighbours: odd rows are shifted right, so their diagonal neighbours lie in column x +
    // 1, while even rows use x − 1.
    if (y % 2 == 1)
    {
      this.CollectMatches(bubble, ref lst, x, y, 0, -1);
      this.CollectMatches(bubble, ref lst, x, y, 0, 1);
      this.CollectMatches(bubble, ref lst, x, y, -1, 0);
      this.CollectMatches(bubble, ref lst, x, y, 1, 0);
      this.CollectMatches(bubble, ref lst, x, y, 1, -1);
      this.CollectMatches(bubble, ref lst, x, y, 1, 1);
    }
    else
    {
      this.CollectMatches(bubble, ref lst, x, y, 0, -1);
      this.CollectMatches(bubble, ref lst, x, y, 0, 1);
      this.CollectMatches(bubble, ref lst, x, y, -1, 0);
      this.CollectMatches(bubble, ref lst, x, y, 1, 0);
      this.CollectMatches(bubble, ref lst, x, y, -1, -1);
      this.CollectMatches(bubble, ref lst, x, y, -1, 1);
    }
  }

  private void CollectMatches(
    GUIBubbleHandler bubble,
    ref List<GUIBubbleHandler> lst,
    int x,
    int y,
    int dx,
    int dy)
  {
    if (x + dx < 0 || x + dx >= this.width || (y + dy < 0 || y + dy >= this.height))
      return;
    GUIBubbleHandler bubble1 = this.BubbleGrid[x + dx, y + dy];
    // Visited bubbles are skipped so the recursion ends; a different color or an empty cell stops
    // that branch.
    if ((UnityEngine.Object) bubble1 == (UnityEngine.Object) null || bubble1.id != bubble.id || lst.Contains(bubble1))
      return;
    lst.Add(bubble1);
    this.CollectMatches(bubble1, ref lst, x + dx, y + dy);
  }

  private void DropFloatingBubbles()
  {
    List<GUIBubbleHandler> visible = new List<GUIBubbleHandler>();
    for (int x = 0; x < this.width; ++x)
    {
      // Every occupied top-row cell seeds the search, so any bubble connected to the top through
      // bubbles of any colors stays.
      if ((UnityEngine.Object) this.BubbleGrid[x, 0] != (UnityEngine.Object) null && !visible.Contains(this.BubbleGrid[x, 0]))
      {
        visible.Add(this.BubbleGrid[x, 0]);
                this.CollectAttached(this.BubbleGrid[x, 0], ref visible, x, 0);
      }
    }
    List<GUIBubbleHandler> fall = new List<GUIBubbleHandler>();
    // Falling bubbles are taken from the scene children, not the grid, and those already removed
    // as a match are skipped.
    foreach (GUIBubbleHandler current in this.bubblePlace.GetComponentsInChildren<GUIBubbleHandler>())
    {
      if (!visible.Contains(current) && !current.deleted)
        fall.Add(current);
    }
    foreach (GUIBubbleHandler current in fall)
      current.DropDownBubble();
  }

  private void CollectAttached(
    GUIBubbleHandler bubble,
    ref List<GUIBubbleHandler> visible,
    int x,
    int y)
  {
    if (y % 2 == 1)
    {
      this.CollectAttached(bubble, ref visible, x, y, 0, -1);
      this.CollectAttached(bubble, ref visible, x, y, 0, 1);
      this.CollectAttached(bubble, ref visible, x, y, -1, 0);
      this.CollectAttached(bubble, ref visible, x, y, 1, 0);
      this.CollectAttached(bubble, ref visible, x, y, 1, -1);
      this.CollectAttached(bubble, ref visible, x, y, 1, 1);
    }
    else
    {
      this.CollectAttached(bubble, ref visible, x, y, 0, -1);
      this.CollectAttached(bubble, ref visible, x, y, 0, 1);
      this.CollectAttached(bubble, ref visible, x, y, -1, 0);
      this.CollectAttached(bubble, ref visible, x, y, 1, 0);
      this.CollectAttached(bubble, ref visible, x, y, -1, -1);
      this.CollectAttached(bubble, ref visible, x, y, -1, 1);
    }
  }

  private void CollectAttached(
    GUIBubbleHandler bubble,
    ref List<GUIBubbleHandler> visible,
    int x,
    int y,
    int dx,
    int dy)
  {
    if (x + dx < 0 || x + dx >= this.width || (y + dy < 0 || y + dy >= this.height))
      return;
    GUIBubbleHandler bubble1 = this.BubbleGrid[x + dx, y + dy];

    if ((UnityEngine.Object) bubble1 == (UnityEngine.Object) null || visible.Contains(bubble1))
      return;
    visible.Add(bubble1);
    this.CollectAttached(bubble1, ref visible, x + dx, y + dy);
  }
}
