using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
sealed class IntComparer : IComparer<int>
{
    /// <summary>
    /// Sorts in decreasing order and never returns 0: equal values report 1. Compare(5, 3) = -1, so
    /// 5 comes first.
    /// </summary>
    public int Compare(int x, int y)
    {
        int result = x.CompareTo(y);
        if (result == 0)
            return 1;
        else
            return -result; // Invert the order to do decreasing order
    }
}
