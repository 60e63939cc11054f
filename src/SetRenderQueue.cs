/*
 * Gives every child renderer its own copy of its shared material with the configured render queue,
 * and destroys those copies when this component is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SetRenderQueue : MonoBehaviour
{
  public int renderQueue;
  [SerializeField]
  private bool includeInactive;
  private List<Material> mMats;
  
  public SetRenderQueue ()
  {
    this.renderQueue = 0xbb8;
    this.mMats = new List<Material>();
  }
  
  private void Start ()
  {
    Renderer[] rendList = GetComponentsInChildren<Renderer>(this.includeInactive);
    Renderer[] array = rendList;
    for (int i = 0; i < array.Length; i++) {
      Renderer ren = array[i];
      if (!(ren == null)) {
        // Copying from sharedMaterial keeps the queue change off other renderers that use the same
        // asset; mMats tracks the copies for OnDestroy.
        Material mat = new Material(ren.sharedMaterial);
        mat.renderQueue = this.renderQueue;
        ren.material = mat;
        this.mMats.Add(mat);
      }
    }
  }
  
  private void OnDestroy ()
  {
    this.mMats.ForEach(delegate(Material a) {
      UnityEngine.Object.Destroy(a);
    });
  }
}
