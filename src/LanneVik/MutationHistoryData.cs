/*
 * Binds a document that stores a single integer, currentMutationIndex, read from
 * "current_mutation_index" after the base document's own mappings; the field is 0 until the
 * mapping fills it.
 */
using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
  [System.Serializable]
  public class MutationHistoryData : Evrario.ServerObjectDocument
  {
    //###########################################
    #region Public Variables
    //###########################################

    public int currentMutationIndex;

    #endregion

    //###########################################
    #region Public Methods
    //###########################################

    protected override void AddMappings ()
    {
      base.AddMappings();

      AddMapping <int>(	   "current_mutation_index",	 () => currentMutationIndex);
    }

    #endregion
  }
}
