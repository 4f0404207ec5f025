/*
 * Binds a consent record document to a Serializable class: after the base document's mappings,
 * AddMappings binds the "consents" key to an array of nested Element objects, and each Element
 * binds its own consent id, status and device time keys.
 */
using System.Linq.Expressions;

using Evrario;

using UnityEngine;

namespace LanneVik
{
	[System.Serializable]
	public class GDPRConsentRecord : Evrario.ServerObjectDocument
	{
        //###########################################
        #region Public Variables
        //###########################################

        public Element[] consents;

        #endregion

        //###########################################
        #region Public Methods
        //###########################################

        protected override void AddMappings ()
        {
	        base.AddMappings();

			AddMapping <Element[]>(	    "consents",	     () => consents);
		}

		#endregion

		/// <summary>
		/// Element derives from ServerObjectBase, not the document class, does not call
		/// base.AddMappings, and passes true as a third argument to each of its mappings.
		/// </summary>
		public class Element : Evrario.ServerObjectBase
		{
			public string consentID;
			public string status;
			public long deviceTime;


			protected override void AddMappings()
			{
				AddMapping <string>(    "consent_id",     () => consentID, true);
				AddMapping <string>(    "status",         () => status, true);
				AddMapping <long>(      "device_time",    () => deviceTime, true);
			}
		}
	}
}
