/*
 * Offers static helpers for list splitting and shuffling, random values, short random strings and
 * Unix epoch conversion to local DateTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class CommonUtil 
{
    public static List<List<T>> SplitList<T>(this List<T> list, int listItemCount)
    {
        // Groups by integer index division: five items split by 2 give [a,b],[c,d],[e]. A count of
        // 0 throws DivideByZeroException.
        return list.Select((x, i) => new { Index = i, Value = x })
                .GroupBy(x => x.Index / listItemCount)
                .Select(x => x.Select(v => v.Value).ToList())
                .ToList();
    }
    public static List<T> ShuffleList<T>(List<T> srcList)
    {
        List<T> newList = new List<T>();
        // Drains the source list, leaving it empty.
        while (srcList.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, srcList.Count);
            newList.Add(srcList[index]);
            srcList.RemoveAt(index);
        }
        return newList;
    }
    public static float GetRandomPositiveFloat(float maxValue) 
    {
        int iMaxValue = (int)(maxValue * 100);
        // The integer Range excludes its maximum, so 1.5 yields hundredths from 0 to 1.49.
        return UnityEngine.Random.Range(0, iMaxValue) / 100f;
    }
    public static string GetRandomStringByGuid(int length)
    {
        string guid = System.Guid.NewGuid().ToString().Replace("-", string.Empty);
        // The dashless GUID has 32 hex characters; a larger length throws.
        return guid.Substring(0, length);
    }
    public static DateTime ConvetToDateTimeFromLong(long mSeconds)
    {
        DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        DateTime time = dateTime.AddMilliseconds(mSeconds).ToLocalTime();
        return time;
    }
    public static DateTime ConvetToDateTimeFromDouble(double seconds)
    {
        DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        DateTime time = dateTime.AddSeconds(seconds).ToLocalTime();
        return time;
    }
}
