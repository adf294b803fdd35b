/*
 * Makes its object the last sibling whenever enabled, drawing it above its siblings.
 */
using UnityEngine;

public class BringToFront : MonoBehaviour {

    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
}
