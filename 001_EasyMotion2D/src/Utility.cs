/*
 * Static helpers for Unity UI code. They cover casting that never throws, Unix-time conversion and
 * short date formatting, color and percentage math, rectangle overlap tests that account for
 * scroll views, and a point-in-polygon test. ConvertDate and ConvertDateToString build on
 * GetDateTimeFromUnixTime, and both scroll tests shift the rectangle first and then call an
 * overlap test.
 */
using System;
using UnityEngine;

public static class Utility
{
    /// <summary>
    /// Any exception from the cast is swallowed and default(T) is returned. For example,
    /// Cast&lt;string&gt;(5) gives null and Cast&lt;int&gt;(null) gives 0, so callers cannot tell a
    /// failed cast from a real default value.
    /// </summary>
    public static T Cast<T>(object o)
    {
        try
        {
            T local = (T)o;
            return local;
        }
        catch (Exception)
        {
        }
        return default(T);
    }

    /// <summary>
    /// inputdate must be a boxed int of Unix seconds. It becomes local time, measured again from
    /// the epoch date, and is then compared with the seconds from that epoch to midnight today.
    /// </summary>
    public static string ConvertDate(object inputdate)
    {
        DateTime time = GetDateTimeFromUnixTime((uint)((int)inputdate));
        TimeSpan span = (TimeSpan) (time - new DateTime(0x7b2, 1, 1, 0, 0, 0, 0));
        TimeSpan span2 = (TimeSpan) (DateTime.Today - new DateTime(0x7b2, 1, 1, 0, 0, 0, 0));
        int num = (int) span2.TotalSeconds;
        uint num2 = (uint) span.TotalSeconds;
        uint num3 = (uint) (num + 0x15180);
        DateTime time2 = new DateTime(0x7b2, 1, 1, 0, 0, 0, 0);
        time2 = time2.AddSeconds((double) num2);
        string str = string.Empty;
        // Only times strictly after midnight today and before midnight plus 0x15180 seconds show
        // as a time such as "14:05". Exactly midnight, and every other moment, shows as a date.
        if ((num2 > num) && (num2 < num3))
        {
            str = string.Format("{0:HH:mm}", time2);
        }
        else
        {
            str = string.Format("{0:dd/MM/yyyy}", time2);
        }
        return str;
    }

    public static string ConvertDateToString(object inputdate)
    {
        DateTime time = GetDateTimeFromUnixTime((uint)((int)inputdate));
        TimeSpan span = (TimeSpan) (time - new DateTime(0x7b2, 1, 1, 0, 0, 0, 0));
        TimeSpan span2 = (TimeSpan) (DateTime.Today - new DateTime(0x7b2, 1, 1, 0, 0, 0, 0));
        int num = (int) span2.TotalSeconds;
        uint num2 = (uint) span.TotalSeconds;
        DateTime time2 = new DateTime(0x7b2, 1, 1, 0, 0, 0, 0);
        time2 = time2.AddSeconds((double) num2);
        string str = string.Format("{0:dd/MM/yyyy HH:mm}", time2);
        return str;
    }

    public static int GetSizeDirectory(string path_pack)
    {
        return 0;
    }

    public static void DeleteDirectory(string path)
    {
    }

    /// <summary>
    /// tm is treated as local time and converted to UTC before the epoch is subtracted. The seconds
    /// are truncated to int.
    /// </summary>
    public static int GetUnixTimeFromDateTime(DateTime tm)
    {
        return (int) (TimeZone.CurrentTimeZone.ToUniversalTime(tm) - new DateTime(0x7b2, 1, 1, 0, 0, 0, 0)).TotalSeconds;
    }

    /// <summary>
    /// This reverses GetUnixTimeFromDateTime. It adds the seconds to the epoch as UTC and then
    /// converts the result to the current local time zone.
    /// </summary>
    public static DateTime GetDateTimeFromUnixTime(uint seconds)
    {
        DateTime time = new DateTime(0x7b2, 1, 1, 0, 0, 0, 0);
        time = time.AddSeconds((double) seconds);
        return TimeZone.CurrentTimeZone.ToLocalTime(time);
    }

    public static bool CompareColor(Color c1, Color c2)
    {
        return (((Mathf.Approximately(c1.r, c2.r) && Mathf.Approximately(c1.g, c2.g)) && Mathf.Approximately(c1.b, c2.b)) && Mathf.Approximately(c1.a, c2.a));
    }

    /// <summary>
    /// For example, part 25 and whole 200 give 12.5. A whole of 0 follows float division and gives
    /// infinity or NaN instead of throwing.
    /// </summary>
    public static float CalculatePercentage(float part, float whole)
    {
        return ((part / whole) * 100f);
    }

    public static float ConvertPercentageToAbsoute(float whole, float percentage)
    {
        return ((whole * percentage) * 0.01f);
    }

    public static bool RectIntersectionScroll(Rect rect, Rect scrollrect, Vector2 scrollposition)
    {
        // This moves rect from scrolled content coordinates into the scroll view's space before
        // the overlap test. For example, y 500, scroll y 450 and scrollrect y 100 give 150.
        rect.x = (rect.x - scrollposition.x) + scrollrect.x;
        rect.y = (rect.y - scrollposition.y) + scrollrect.y;
        return RectIntersection(rect, scrollrect);
    }

    public static bool RectIntersection(Rect r1, Rect r2)
    {
        // Each axis overlaps when either minimum lies inside the other's range. The bounds are
        // inclusive, so rectangles whose edges only touch still count as intersecting.
        bool flag = ((r1.xMin >= r2.xMin) && (r1.xMin <= r2.xMax)) || ((r2.xMin >= r1.xMin) && (r2.xMin <= r1.xMax));
        bool flag2 = ((r1.yMin >= r2.yMin) && (r1.yMin <= r2.yMax)) || ((r2.yMin >= r1.yMin) && (r2.yMin <= r1.yMax));
        return (flag && flag2);
    }

    public static bool RectIntersectionScrollYOnly(Rect rect, Rect scrollrect, Vector2 scrollposition)
    {
        rect.x = (rect.x - scrollposition.x) + scrollrect.x;
        rect.y = (rect.y - scrollposition.y) + scrollrect.y;
        return RectIntersection2(rect, scrollrect);
    }

    public static bool RectIntersection2(Rect r1, Rect r2)
    {
        bool flag2 = ((r1.yMin >= r2.yMin) && (r1.yMin <= r2.yMax)) || ((r2.yMin >= r1.yMin) && (r2.yMin <= r1.yMax));
        return flag2;
    }

    /// <summary>
    /// This is an even-odd ray cast over the polygon in arr using only x and y. An empty array
    /// returns false.
    /// </summary>
    public static bool DotInPlane(Vector3[] arr, Vector2 point)
    {
        int index = 0;
        bool flag = false;
        int num2 = arr.Length - 1;
        while (index < arr.Length)
        {
            // num2 starts at the last vertex, so the closing edge is tested as well. The straddle
            // check also ensures the divisor is never zero, and each crossing to the right of the
            // point flips the result.
            if ((((arr[index].y > point.y) != (arr[num2].y > point.y)) && (point.x < (((((arr[num2].x - arr[index].x) * (point.y - arr[index].y)) / (arr[num2].y - arr[index].y)) + arr[index].x)))))
            {
                flag = !flag;
            }
            num2 = index++;
        }
        return flag;
    }
}
