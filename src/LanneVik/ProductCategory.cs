/*
 * Holds a product category with a name and a code, and maps both fields to document keys of the
 * same names after the base mappings.
 */
using System;
using LanneVik;
using System.Linq.Expressions;

namespace LanneVik
{
    [Serializable]
    public class ProductCategory :  Evrario.ServerObjectDocument 
    {
    	#region Public Properties
		public string name;
		public string code;
		#endregion

		#region Public Methods
		protected override void AddMappings ()
		{
			base.AddMappings ();

			AddMapping<string> ("name", () => this.name);
			AddMapping<string> ("code", () => this.code);
		}
		#endregion
	}
}
