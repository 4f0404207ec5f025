/*
 * Binds a document holding an ordered array of palette IDs from "ordered_palette_ids" after the
 * base mappings; it has the same shape as LevelOrder, which holds level IDs.
 */
using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
    [System.Serializable]
    public class PaletteOrder : Evrario.ServerObjectDocument
    {
        //###########################################
        #region Public Variables
        //###########################################

        public string[] orderedPaletteIDs;

        #endregion

        //###########################################
        #region Public Methods
        //###########################################

        protected override void AddMappings ()
        {
            base.AddMappings();

            AddMapping <string[]>( "ordered_palette_ids",	() => orderedPaletteIDs);
        }

        #endregion
    }
}
