/*
 * Static helpers for a square grid of AlchemyElement values read through desk.GetMatrix(),
 * covering swap validation, swap tweens, run detection, scoring, removal and refilling. A move
 * goes through Change, which swaps two cells only if CanChange finds a run of three. CheckWon then
 * marks every run with isChecked, starts shrink tweens on those elements, scores the runs and
 * updates desk.level. DelWonElements turns the marked cells into nulls, and GenerateNewItems
 * treats nulls as holes, so deletion has to happen before refilling. Both indexes are bounded by
 * GetUpperBound(0), so the matrix is assumed to be square.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Alchemy utils.
/// </summary>
public class AlchemyUtils
{
    /// <summary>
    /// Maps a one-letter item code to an atlas sprite name by its position in "abcdefgh"; "c" is at
    /// index 2 and gives "i_003". A code that is not found gives index -1 and so "i_000". A null
    /// atlas returns null.
    /// </summary>
    public static UIBaseAtlas.Sprite GetSprite(string strIdx, UIBaseAtlas atlas)
    {
        int a = "abcdefgh".IndexOf(strIdx);
        string spriteCode = "i_00" + (a + 1);

        return (atlas == null) ? null : atlas.GetSprite(spriteCode);
    }

    /// <summary>
    /// Swaps the stored coordinates of the two elements and writes each into its new cell. A second
    /// call with the same pair restores the original layout, and CanChange relies on this.
    /// </summary>
    static void SwapMatrix(AlchemyElement e1, AlchemyElement e2, AlchemyElement[,] matrix)
    {
        int x = e1.x;
        int y = e1.y;
        e1.x = e2.x;
        e1.y = e2.y;
        e2.x = x;
        e2.y = y;
        matrix[e1.x, e1.y] = e1;
        matrix[e2.x, e2.y] = e2;
    }

    /// <summary>
    /// Cells are adjacent when their Manhattan distance is exactly 1, which rules out diagonals and
    /// the same cell.
    /// </summary>
    public static bool isBesideEllements(AlchemyElement e1, AlchemyElement e2)
    {
        return Mathf.Abs(e1.x - e2.x) + Mathf.Abs(e1.y - e2.y) == 1;
    }

    /// <summary>
    /// Tells whether swapping e1 and e2 would create a run of at least three equal names. The swap
    /// is made in the matrix for the check and undone on every return path, so the matrix is
    /// unchanged afterwards. Pairs that are not adjacent return false without touching the matrix.
    /// </summary>
    public static bool CanChange(AlchemyElement e1, AlchemyElement e2, AlchemyElement[,] matrix)
    {
        if (!isBesideEllements(e1, e2))
            return false;
        // From here on, e1 and e2 hold each other's old coordinates.
        SwapMatrix(e1, e2, matrix);

        int lastCell = matrix.GetUpperBound(0);

        int cur = 0;
        // Each window covers a coordinate plus or minus three, clamped to the board. With e1.x = 1
        // and lastCell = 5 the window is 0..4.
        int start = Mathf.Clamp(e1.x - 3, 0, lastCell);
        int end = Mathf.Clamp(e1.x + 3, 0, lastCell);

        // Scans the first index along column e2.y and counts consecutive cells whose name matches
        // e2. A non-matching cell or a null resets the count.
        for (int i = start; i <= end; i++)
        {
            if (matrix[i, e2.y] != null && matrix[i, e2.y].elementName == e2.elementName)
                cur++;
            else
                cur = 0;
            // A count above 2 means three matching cells in a row. The swap is undone before
            // returning true.
            if (cur > 2)
            {
                SwapMatrix(e1, e2, matrix);
                return true;
            }
        }

        // The next three windows repeat the scan: along the second index at row e2.x, then for
        // e1's name around e2's coordinates.
        start = Mathf.Clamp(e1.y - 3, 0, lastCell);
        end = Mathf.Clamp(e1.y + 3, 0, lastCell);
        cur = 0;
        for (int i = start; i <= end; i++)
        {
            if (matrix[e2.x, i] != null && matrix[e2.x, i].elementName == e2.elementName)
                cur++;
            else
                cur = 0;
            if (cur > 2)
            {
                SwapMatrix(e1, e2, matrix);
                return true;
            }
        }

        start = Mathf.Clamp(e2.x - 3, 0, lastCell);
        end = Mathf.Clamp(e2.x + 3, 0, lastCell);
        cur = 0;
        for (int i = start; i <= end; i++)
        {
            if (matrix[i, e1.y] != null && matrix[i, e1.y].elementName == e1.elementName)
                cur++;
            else
                cur = 0;
            if (cur > 2)
            {
                SwapMatrix(e1, e2, matrix);
                return true;
            }
        }
        start = Mathf.Clamp(e2.y - 3, 0, lastCell);
        end = Mathf.Clamp(e2.y + 3, 0, lastCell);
        cur = 0;
        for (int i = start; i <= end; i++)
        {
            if (matrix[e1.x, i] != null && matrix[e1.x, i].elementName == e1.elementName)
                cur++;
            else
                cur = 0;
            if (cur > 2)
            {
                SwapMatrix(e1, e2, matrix);
                return true;
            }
        }

        // No run was found, so the swap is undone and the move is refused.
        SwapMatrix(e1, e2, matrix);
        return false;
    }

    /// <summary>
    /// Starts tweens that send e1 from its current position toward e2's cell and e2 from e2's cell
    /// toward e1's cell, each lasting 0.3 seconds. The matrix is not changed.
    /// </summary>
    public static void PinPongChange(AlchemyElement e1, AlchemyElement e2, System.EventHandler OnEndChange)
    {
        Vector3 from = UIAlchemyDesk.GetCellPosition(e1.x, e1.y);
        Vector3 current = e1.position;
        Vector3 to = UIAlchemyDesk.GetCellPosition(e2.x, e2.y);
        // Only e1's tween carries the callback, so OnEndChange is attached once per swap. from_bkp
        // keeps e1's own cell position.
        e1.tweePosition = AlchemyTweener.BeginPinPong(current, to, 0.3f, OnEndChange);
        e1.tweePosition.from_bkp = from;
        e2.tweePosition = AlchemyTweener.BeginPinPong(to, from, 0.3f, null);
    }

    /// <summary>
    /// Change the specified e1 e2 matrix.
    /// </summary>
    public static void Change(AlchemyElement e1, AlchemyElement e2, AlchemyElement[,] matrix, System.EventHandler OnEndChange)
    {
        // Invalid moves do nothing here. On success, the cell positions are read before the final
        // SwapMatrix, so from and to are the pre-swap cells.
        if (CanChange(e1, e2, matrix))
        {
            e1.ResetScale();
            e2.ResetScale();
            Vector3 from = UIAlchemyDesk.GetCellPosition(e1.x, e1.y);
            Vector3 current = e1.position;
            Vector3 to = UIAlchemyDesk.GetCellPosition(e2.x, e2.y);
            e1.tweePosition = AlchemyTweener.Begin(current, to, 0.3f, OnEndChange);
            e1.tweePosition.from_bkp = from;
            e2.tweePosition = AlchemyTweener.Begin(to, from, 0.3f, null);
            // CanChange has already undone its trial swap, so this call commits the swap.
            SwapMatrix(e1, e2, matrix);
        }
    }

    /// <summary>
    /// Finds every horizontal and vertical run of three or more equal names, marks them, sets the
    /// sound pitch from desk.level, starts their removal tweens and scores them. It returns true
    /// when at least one run was found.
    /// </summary>
    public static bool CheckWon(UIAlchemyDesk desk, System.EventHandler OnEndDelete)
    {
        bool won = false;
        List<List<AlchemyElement>> lstAll = new List<List<AlchemyElement>>();
        //接近的块们（块块分组）
        AlchemyElement[,] matrix = desk.GetMatrix();

        //Check X axis	    
        int lastCell = matrix.GetUpperBound(0);
        for (int i = 0; i <= lastCell; i++)
        {
            int sequence = 0;
            List<AlchemyElement> lst = new List<AlchemyElement>();
            // Compares each pair (j, j+1). The variable sequence counts matching pairs, so a value
            // of 2 means three equal cells. With names A A A B, the pairs at 0 and 1 match, and
            // the mismatch at pair 2 saves the list [e0, e1, e2].
            for (int j = 0; j < lastCell; j++)
            {
                if (matrix[i, j] != null && matrix[i, j + 1] != null && matrix[i, j].elementName == matrix[i, j + 1].elementName)
                {
                    // The left cell was already added as the right cell of the previous pair, so
                    // the Contains check keeps elements from appearing twice.
                    if (!lst.Contains(matrix[i, j]))
                        lst.Add(matrix[i, j]);
                    lst.Add(matrix[i, j + 1]);
                    sequence++;
                }
                else
                {
                    // A run of only two cells is dropped when the chain breaks.
                    if (sequence >= 2)
                        lstAll.Add(lst);
                    lst = new List<AlchemyElement>();
                    sequence = 0;
                }
            }
            // Saves a run that reaches the last cell, since no mismatch closes it inside the loop.
            if (sequence >= 2)
                lstAll.Add(lst);
        }

        //Check Y axis
        for (int i = 0; i <= lastCell; i++)
        {
            int sequence = 0;
            List<AlchemyElement> lst = new List<AlchemyElement>();
            for (int j = 0; j < lastCell; j++)
            {
                if (matrix[j, i] != null && matrix[j + 1, i] != null && matrix[j, i].elementName == matrix[j + 1, i].elementName)
                {
                    if (!lst.Contains(matrix[j, i]))
                        lst.Add(matrix[j, i]);
                    lst.Add(matrix[j + 1, i]);
                    sequence++;
                }
                else
                {
                    if (sequence >= 2)
                        lstAll.Add(lst);
                    lst = new List<AlchemyElement>();
                    sequence = 0;
                }
            }
            if (sequence >= 2)
                lstAll.Add(lst);
        }

        // Marks every element in every found run with isChecked, whatever its position in the run.
        lstAll.ForEach(CheckIfElementIncenter);

        // With no runs, the combo level goes back to 1.
        if (lstAll.Count == 0)
        {
            desk.level = 1;
        }
        else
        {
            //音调随等级升高
            float pitch = 1f + ((desk.level == 1) ? 0f : (desk.level - 1) * 0.1f);
            // The pitch uses the level before CalcScore raises it, so level 3 gives 1.2. The first
            // move of a chain that makes one run longer than three plays at 0.9.
            if (desk.level == 1 && lstAll.Count == 1 && lstAll[0].Count > 3)
                pitch = 0.9f;
            won = true;
            World.PlayFx("sfx_swap_success", 1f, pitch);
        }

        // Runs even when nothing matched, in which case no element is marked and OnEndDelete is
        // never attached.
        ScaleToZeroWonElements(matrix, OnEndDelete);
        CalcScore(lstAll, desk);
        // The search for remaining moves happens only after a move that scored nothing.
        if (!won)
        {
            CheckPossibleChanges(desk);
        }
        return won;
    }

    /// <summary>
    /// 除去满足胜利条件的全部元素。
    /// </summary>
    /// <param name="matrix">Matrix.</param>
    /// <param name="OnEndDelete">On end delete.</param>
    public static void ScaleToZeroWonElements(AlchemyElement[,] matrix, System.EventHandler OnEndDelete)
    {
        int lastCell = matrix.GetUpperBound(0);
        // Only the first marked element's tween receives OnEndDelete, so the callback is attached
        // once however many elements shrink.
        bool first = true;
        for (int j = 0; j <= lastCell; ++j)
        {
            for (int k = 0; k <= lastCell; ++k)
            {
                if (matrix[j, k] != null && matrix[j, k].isChecked)
                {
                    matrix[j, k].tweenScale = AlchemyTweener.Begin(UIAlchemyDesk.cellSize, Vector3.zero, 0.2f, first ? OnEndDelete : null);
                    first = false;
                }
            }
        }
    }

    /// <summary>
    /// Tries every horizontally and vertically adjacent pair in both argument orders. It stops at
    /// the first swap that would make a run, and calls desk.OnNoMoreChanges if none exists.
    /// CanChange restores the matrix, so the search leaves the board as it was.
    /// </summary>
    public static void CheckPossibleChanges(UIAlchemyDesk desk)
    {
        AlchemyElement[,] matrix = desk.GetMatrix();
        int lastCell = matrix.GetUpperBound(0);
        for (int j = 0; j <= lastCell; ++j)
        {
            for (int k = 0; k < lastCell; ++k)
            {
                if (CanChange(matrix[j, k], matrix[j, k + 1], matrix) || CanChange(matrix[j, k + 1], matrix[j, k], matrix))
                {
                    return;
                }
            }
        }

        for (int j = 0; j <= lastCell; ++j)
        {
            for (int k = 0; k < lastCell; ++k)
            {
                if (CanChange(matrix[k, j], matrix[k + 1, j], matrix) || CanChange(matrix[k + 1, j], matrix[k, j], matrix))
                {
                    return;
                }
            }
        }
        //弄不出来那么，就弹出框框说下
        desk.OnNoMoreChanges(null, null);
    }

    /// <summary>
    /// Removes elements marked by CheckWon from the desk's list and sets their cells to null. These
    /// nulls are the holes that GenerateNewItems fills.
    /// </summary>
    public static void DelWonElements(UIAlchemyDesk desk)
    {
        AlchemyElement[,] matrix = desk.GetMatrix();
        int lastCell = matrix.GetUpperBound(0);
        for (int j = 0; j <= lastCell; ++j)
        {
            for (int k = 0; k <= lastCell; ++k)
            {
                if (matrix[j, k] != null && matrix[j, k].isChecked)
                {
                    matrix[j, k].tweenScale = null;
                    desk.RemoveFromList(matrix[j, k]);
                    matrix[j, k] = null;
                }
            }
        }
    }

    /// <summary>
    /// 重新生成块。
    /// </summary>
    public static bool GenerateNewItems(UIAlchemyDesk desk, System.EventHandler OnGenereateFinish)
    {
        // Becomes true when any existing element had to fall, which is what the method returns.
        bool preChanged = false;

        bool first = true;
        AlchemyElement[,] matrix = desk.GetMatrix();
        for (int j = 0; j < desk.Size; ++j)
        {
            int height = 0;
            for (int k = 0; k < desk.Size; ++k)
            {
                // Variable height counts the empty cells seen so far below the current cell. Each
                // non-null element above them drops by that amount.
                if (matrix[j, k] == null)
                {
                    height++;
                }
                else if (height > 0)
                {
                    // The element's y, its matrix cell and its tween all change together. With k =
                    // 2 and two empty cells below, it moves to row 0 over 0.2 seconds.
                    matrix[j, k].y -= height;
                    matrix[j, k - height] = matrix[j, k];
                    matrix[j, k] = null;
                    matrix[j, k - height].tweePosition = AlchemyTweener.Begin(UIAlchemyDesk.GetCellPosition(j, k), UIAlchemyDesk.GetCellPosition(j, k - height), 0.2f, null);
                    preChanged = true;
                }
            }

            // After the scan, height equals the number of empty cells, which now sit at the top of
            // the column. A count of 6 uses a longer 0.4-second drop.
            float delay = (height == 6) ? 0.4f : 0.2f;//block落下来默认0.2秒时间
            for (int i = height; i > 0; --i)
            {
                // New elements start above the board and keep their spacing. With Size 6 and
                // height 2, they tween from row 6 to 4 and from row 7 to 5.
                Vector3 from = UIAlchemyDesk.GetCellPosition(j, desk.Size + height - i);
                Vector3 to = UIAlchemyDesk.GetCellPosition(j, desk.Size - i);
                string e = desk.FetchItem(j);
                AlchemyElement ge = new AlchemyElement(AlchemyUtils.GetSprite(e, desk.atlas), from, UIAlchemyDesk.cellSize, desk.atlas);
                // Only the first spawned element, across all columns, gets OnGenereateFinish. If
                // nothing is spawned, the callback is never attached.
                ge.tweePosition = AlchemyTweener.Begin(from, to, delay, first ? OnGenereateFinish : null);
                first = false;
                desk.Add(ge, j, desk.Size - i);
            }
        }

        return preChanged;
    }

    /// <summary>
    /// Picks the neighbour in the dominant drag direction. It returns null when the two axes are
    /// equal, when the drag is zero, or when the neighbour would lie outside the board.
    /// </summary>
    public static AlchemyElement GetEllementOnDragDirection(AlchemyElement selected, Vector2 deltaDrag, UIAlchemyDesk desk)
    {
        int x = selected.x;
        int y = selected.y;
        if (deltaDrag.x > 0 && Mathf.Abs(deltaDrag.x) > Mathf.Abs(deltaDrag.y) && x < desk.Size - 1)//向右移动
        {
            return desk.GetMatrix()[x + 1, y];
        }
        if (deltaDrag.x < 0 && Mathf.Abs(deltaDrag.x) > Mathf.Abs(deltaDrag.y) && x > 0)//向左移动
        {
            return desk.GetMatrix()[x - 1, y];
        }
        if (deltaDrag.y > 0 && Mathf.Abs(deltaDrag.y) > Mathf.Abs(deltaDrag.x) && y < desk.Size - 1)//向上移动
        {
            return desk.GetMatrix()[x, y + 1];
        }
        if (deltaDrag.y < 0 && Mathf.Abs(deltaDrag.y) > Mathf.Abs(deltaDrag.x) && y > 0)//向下移动
        {
            return desk.GetMatrix()[x, y - 1];
        }
        return null;
    }

    /// <summary>
    /// 合并相交的数据块（块块建交接，符合子弹飞，一子穿N块）
    /// </summary>
    public static void CalcScore(List<List<AlchemyElement>> lstAll, UIAlchemyDesk desk)
    {
        // Merges runs that share an element, such as a row and a column crossing in an L or T
        // shape, then scores each merged group.
        List<List<AlchemyElement>> lstFinal = new List<List<AlchemyElement>>();

        bool isNeedMerge = true;
        while (isNeedMerge)
        {
            isNeedMerge = false;

            // Repeats until a full pass finds no overlap. An absorbed run is set to null, which
            // marks it as already merged.
            for (int i = lstAll.Count - 1; i >= 0; --i)
            {
                if (lstAll[i] == null)
                    continue;
                for (int j = lstAll.Count - 1; j >= 0; --j)
                {
                    if (lstAll[j] == null)
                        continue;
                    if (i == j)
                        continue;

                    if (AIsContainBInOneElement(lstAll[i], lstAll[j]))
                    {
                        List<AlchemyElement> list = new List<AlchemyElement>();
                        //合并
                        foreach (AlchemyElement e in lstAll[i])
                        {
                            if (!list.Contains(e))
                                list.Add(e);
                        }
                        foreach (AlchemyElement e in lstAll[j])
                        {
                            if (!list.Contains(e))
                                list.Add(e);
                        }
                        // The merged list holds the union without duplicates. An L made of two
                        // three-cell runs becomes one group of five.
                        lstAll[i] = list;
                        lstAll[j] = null;
                        isNeedMerge = true;
                    }
                }
            }
        }

        foreach (List<AlchemyElement> list in lstAll)
        {
            if (list != null && list.Count > 0)
                lstFinal.Add(list);
        }

        // Larger groups are scored first, so they receive the lower level multiplier.
        if (lstFinal.Count > 1)
            lstFinal.Sort(CompareByCountDescending);

        //连块得分按 (n-2) 的 1.5 次方计算
        foreach (List<AlchemyElement> list in lstFinal)
        {
            // The score is round((n−2)^1.5) × 300 × level. Three cells give 300, four give
            // round(2.83) = 3 and so 900, and five give round(5.2) = 5 and so 1500, each
            // multiplied by the current level.
            int score = (int)(Mathf.Round(Mathf.Pow(list.Count - 2, 1.5f)) * 300f) * desk.level;
            // The level rises once for every scored group, so later groups and later chain steps
            // score higher.
            desk.level++;//多次发生Level级别增长的问题发生
            desk.parentActivity.AddBetLabel(list, score, desk);
            desk.score += score;
        }
    }

    #region 辅助函数
    /// <summary>
    /// Returns true at the first element present in both lists, using == comparison, and flags that
    /// shared element with isCenterScore.
    /// </summary>
    static bool AIsContainBInOneElement(List<AlchemyElement> list1, List<AlchemyElement> list2)
    {
        if (list1 == null || list2 == null)
            return false;
        foreach (AlchemyElement e1 in list1)
        {
            foreach (AlchemyElement e2 in list2)
            {
                if (e1 == e2)
                {
                    e1.isCenterScore = true;
                    return true;
                }
            }
        }
        return false;
    }

    static void CheckIfElementIncenter(List<AlchemyElement> gel)
    {
        gel.ForEach(MarkChecked);
    }

    /// <summary>
    /// Reversing the operands gives a descending order by element count.
    /// </summary>
    static int CompareByCountDescending(List<AlchemyElement> l1, List<AlchemyElement> l2)
    {
        //从大到小排序
        return l2.Count.CompareTo(l1.Count);
    }

    static void MarkChecked(AlchemyElement ge)
    {
        ge.isChecked = true;
    }
    #endregion
}
