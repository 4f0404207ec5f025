/*
 * Tags a downloaded GameObject with a type id set in the inspector, defaulting to "DEFAULT", which
 * the asset download manager checks before handing the asset on.
 */
using UnityEngine;

namespace Core.AssetDownload
{
	public class DownloadedAsset : Core.Utils.BaseBehaviour
	{
		private const string DEFAULT_ASSET_TYPE_ID = "DEFAULT";

		#region accessors and mutators

		public string assetType {get{return m_assetTypeID;}}

		#endregion

		[SerializeField]
		private string m_assetTypeID = DEFAULT_ASSET_TYPE_ID;

		#region Public functions

		public bool IsAssetType(string assetType)
		{
			// The comparison is case-sensitive, so "default" does not match the default id, and a
			// null argument never matches a non-null id.
			return  (string.Compare(m_assetTypeID, assetType) == 0);
		}

		#endregion

		#region Monobehaviour functions

		protected override void Start()
		{
			base.Start();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		#endregion
	}
}
