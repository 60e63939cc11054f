/*
 * Marks ViewRotater's orbit focus; Focus defaults to this object when left unassigned.
 */
using UnityEngine;

public class ViewRotaterFocusPoint : MonoBehaviour
{
    public GameObject Focus;

    public void Awake()
    {
        if (!Focus) {
            Focus = gameObject;
        }
    }
}
