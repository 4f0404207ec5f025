/*
 * Binds a palette document with a type string and a client ID, mapped after the base document's
 * own keys.
 */
using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
    [System.Serializable]
    public class PaletteBase : Evrario.ServerObjectDocument
    {
        //###########################################
        #region Public Variables
        //###########################################
    	
        public string palette_type;
        public string clientID;

        #endregion
        //###########################################
        #region Public Methods
        //###########################################

        protected override void AddMappings ()
        {
            base.AddMappings();

            AddMapping <string>(   "palette_type",      () => palette_type);

            AddMapping <string>(   "client_id",   () => clientID);
        }

        #endregion
  }
}
