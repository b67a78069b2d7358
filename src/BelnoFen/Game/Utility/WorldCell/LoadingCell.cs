/*
 * Pairs a world cell with the cell action to apply to it, both held in public fields.
 */
using UnityEngine;

using BelnoFen.Utility;
using BelnoFen.Game;

namespace BelnoFen.Game.Utility.WorldCell
{
  public class LoadingCell
  {
    public WorldCell cell;
    public CellAction action;

    public LoadingCell( WorldCell cell, CellAction action)
    {
     this.cell = cell;
     this.action = action;
    }
  }
}
