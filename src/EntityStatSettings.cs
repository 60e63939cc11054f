/*
 * Holds display and stat-modifier settings for one tile entity. Defaults are neutral: sub-stats
 * unrolled, health add 0 and multipliers 1.
 */
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.CombatModel;
using UnityEngine;

public class EntityStatSettings {
  public enum SubStateDisplayType {
    Unroll,
    ToolTip,
    Hide
  }

  public SubStateDisplayType SubstatDisplay = SubStateDisplayType.Unroll;
  public TileEntity Entity = null;
  public float EffHealthAdd = 0;
  public float EffDmgMulti = 1.0f;
  public float EffCastSpeedMulti = 1.0f;
  public float EffWalkSpeedMulti = 1.0f;
} 
