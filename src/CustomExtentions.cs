/*
 * Adds a ScrollRect extension that scrolls the content to its top.
 */
using UnityEngine;
using UnityEngine.UI;

public static class CustomExtentions
{
    public static void MoveToTop(this ScrollRect scrollRect)
    {
        scrollRect.verticalNormalizedPosition = 1f;
    }
}
