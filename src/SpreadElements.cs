/*
 * Lays the assigned transforms out evenly along the diagonal of their bounding box, in the order
 * they currently sit along it. Spread only marks the layout dirty. The work runs in the next
 * Update and then stops until the layout is marked again.
 */
using System;
using UnityEngine;

public class SpreadElements : MonoBehaviour
{
  [SerializeField]
  private Transform[] toSpread;
  private bool dirty;
  
  private void Start ()
  {
    this.dirty = true;
  }
  
  public void Spread ()
  {
    this.dirty = true;
  }
  
  private void Update ()
  {
    // Nothing happens with fewer than three transforms.
    if (this.dirty && this.toSpread != null && this.toSpread.Length > 2) {
      int i = 0;
      Vector3 leftMost = this.toSpread[0].position;
      Vector3 min = new Vector3(leftMost.x, leftMost.y, leftMost.z);
      Vector3 max = new Vector3(leftMost.x, leftMost.y, leftMost.z);
      int count = 0;
      while (i < this.toSpread.Length) {
        Transform t = this.toSpread[i];
        if (t) {
          // Inactive transforms still widen the bounds and are sorted, but only active ones are
          // counted and moved.
          if (t.gameObject.activeInHierarchy) {
            count++;
          }
          Vector3 pos = t.position;
          if (pos.x < min.x) {
            min.x = pos.x;
          } else if (pos.x > max.x) {
            max.x = pos.x;
          }
          if (pos.y < min.y) {
            min.y = pos.y;
          } else if (pos.y > max.y) {
            max.y = pos.y;
          }
          if (pos.z < min.z) {
            min.z = pos.z;
          } else if (pos.z > max.z) {
            max.z = pos.z;
          }
        }
        i += 1;
      }
      Vector3 extent = max - min;
      Array.Sort<Transform>(this.toSpread, delegate(Transform a, Transform b) {
        // Sorting by projection onto the extent keeps the elements' relative order along the
        // diagonal.
        return Math.Sign(Vector3.Dot(a.position - min, extent) - Vector3.Dot(b.position - min, extent));
      });
      i = 0;
      int activeIndex = 0;
      while (i < this.toSpread.Length) {
        Transform t = this.toSpread[i];
        if (t) {
          if (t.gameObject.activeInHierarchy) {
            // With three active elements the fractions are 0, 0.5 and 1, which land at min, the
            // midpoint and max. A single active element lands at min.
            t.position = min + extent * ((float)activeIndex++ / (float)Mathf.Max(count - 1, 1));
          }
        }
        i += 1;
      }
      this.dirty = false;
    }
  }
}
