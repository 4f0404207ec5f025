/*
 * Binds an item rarity document: after the base document's mappings, name, description and code
 * are read as strings, weight as a float and payback as an int, each from the server key of the
 * same name. These are the only fields the class adds.
 */
using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
	[System.Serializable]
	public class ItemRarity : Evrario.ServerObjectDocument
	{
		//###########################################
		#region Public Variables
		//###########################################

        public string name;
        public string description;
        public string code;

        public float weight;

        public int payback;
  	#endregion

    //###########################################
    #region Public Methods
    //###########################################

    protected override void AddMappings ()
    {
	    base.AddMappings();

	    AddMapping <string>(	"name",		    () => name);
	    AddMapping <string>(	"description",	() => description);
	    AddMapping <string>(	"code",		    () => code);

	    AddMapping <float>(	    "weight",  	    () => weight);
      AddMapping <int>(       "payback",  	    () => payback);
    }

    #endregion
    }
}
