/*
 * Holds a postcard document: its id, name, location, a start and end period, and the Unity asset
 * bundle it uses, with that bundle's version and string parameters. AddMappings binds each field
 * to a document key.
 */
using System;
using Evrario;
using Evrario.Data;
using LanneVik;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;

namespace LanneVik
{
	[Serializable]
	public class PostcardData : ServerObjectDocument
	{
		#region Public Properties
		public string postcardID;
		public string name;
		public string unityAssetBundleURL;
		public int unityAssetBundleVersion;
		public string location;
		public Dictionary<string,string> unityAssetBundleParameters;
		public long periodStart;
		public long periodEnd;
		#endregion

		#region Public Methods
		/// <summary>
		/// The base mappings are added first so they stay registered. Each field is then bound by a
		/// lambda, and several keys differ from the field names (object_id, start, end).
		/// </summary>
		protected override void AddMappings ()
		{
			base.AddMappings ();

			AddMapping<string> ("object_id", () => this.postcardID);
			AddMapping<string> ("name", () => this.name);
			AddMapping<long> ("start", () => this.periodStart);
			AddMapping<long> ("end", () => this.periodEnd);
			AddMapping<string> ("location", () => this.location);
			AddMapping<string> ("unity_asset_bundle_url", () => this.unityAssetBundleURL);
			AddMapping<int> ("unity_asset_bundle_version", () => this.unityAssetBundleVersion);
			AddMapping<Dictionary<string,string>> ("unity_asset_bundle_parameters", () => this.unityAssetBundleParameters);
		}
		#endregion
	}
}
