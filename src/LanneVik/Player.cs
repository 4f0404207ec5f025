/*
 * Binds a player profile document and adds lookups over its acquisition records. Player maps
 * profile, contact, identity and analytics fields after the base document's mappings, and keeps
 * acquisition as an array of nested Acquisition objects that map their own keys. PlayerExtensions
 * scans that array: one method finds an entry by campaign hash, the other finds the entry whose
 * status equals the organic conversion constant. Both return the first match in array order, or
 * null.
 */
using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
	[System.Serializable]
	public class Player : Evrario.ServerObjectDocument
	{
		//###########################################
		#region Public Constants and Enums
		//###########################################

		public const string ELLAVIO_PLAYER = "ellavio_player";
		public const string REGULAR_PLAYER = "regular_player";
		public const string GUEST_PLAYER = "guest_player";
		public const string GHOST_PLAYER = "ghost_player";

		/// <summary>
		/// Acquisition derives from ServerObjectBase and, unlike Player, does not chain to
		/// base.AddMappings; each of its five string fields maps to a snake_case key.
		/// </summary>
		[System.Serializable]
		public class Acquisition : Evrario.ServerObjectBase
		{
			public string status;
			public string source;
			public string sourceHash;
			public string campaign;
			public string campaignHash;

			protected override void AddMappings()
			{
				AddMapping <string>(    "status",     		() => status);
				AddMapping <string>(    "source",     		() => source);
				AddMapping <string>(    "source_hash",     		() => sourceHash);
				AddMapping <string>(    "campaign",     		() => campaign);
				AddMapping <string>(    "campaign_hash",     		() => campaignHash);
			}
		}

		#endregion

		//###########################################
		#region Public Variables
		//###########################################

		public string       country;
		public string       gameCenterId;
		public string       emailInvalid;
		public int          dateOfBirth;
		public string       gender;
		public long         facebookAuthLastChecked;
		public string       pushNotificationToken;
		public string       status;
		public long         lastActive;
		public string       email;
		public string       kmsId;
		public bool         facebookConnected;
		public string       facebookAuthCode;
		public string       facebookId;
		public string       playerType;
		public Acquisition[]	acquisition;
		public bool         recordAnalytics;
		public string       advertisingID;
		public string       vendorID;

		#endregion

		//###########################################
		#region Public Methods
		//###########################################

		protected override void AddMappings ()
		{
			base.AddMappings();

			AddMapping <string>(	    "country",		                () => country);
			AddMapping <string>(	    "gamecenter_id",		        () => gameCenterId);
			AddMapping <string>(	    "email_invalid",		        () => emailInvalid);
			AddMapping <int>(	        "date_of_birth",	                () => dateOfBirth);
			AddMapping <string>(	    "gender",		                () => gender);
			AddMapping <long>(	        "facebook_auth_last_checked", 	() => facebookAuthLastChecked);
			AddMapping <string>(	    "push_notification_token",	        () => pushNotificationToken);
			AddMapping <string>(	    "status",		                () => status);
			AddMapping <long>(          "last_active",	                () => lastActive);
			AddMapping <string>(	    "email",		                () => email);
			AddMapping <string>(	    "kms_id",		                () => kmsId);
			AddMapping <bool>(	        "facebook_connected",	        () => facebookConnected);
			AddMapping <string>(	    "facebook_auth_code",	        () => facebookAuthCode);
			AddMapping <string>(	    "facebook_id",		            () => facebookId);
            AddMapping <string>(	    "player_type",		            () => playerType);
            AddMapping <Acquisition[]>( "acquisition",		            () => acquisition);
            AddMapping <bool>(	        "record_analytics",	        () => recordAnalytics);
            AddMapping <string>(	    "advertising_id",		            () => advertisingID);
            AddMapping <string>(	    "vendor_id",		            () => vendorID);
		}

		#endregion
	}

	public static class PlayerExtensions
	{
		/// <summary>
		/// Returns the first non-null entry whose campaignHash equals the argument by ordinal
		/// string ==, or null when the array is null, empty or has no match. Passing null matches
		/// the first entry whose campaignHash is null. For example, with entries [null,
		/// {campaignHash "a1"}, {campaignHash "a1"}] and "a1", index 0 is skipped and index 1 is
		/// returned. A null Player throws NullReferenceException when acquisition is read.
		/// </summary>
		public static Player.Acquisition GetAcquisitionWithCampaignHash ( this Player obj , string campaignHash )
		{
			if ( obj.acquisition != null && obj.acquisition.Length > 0 )
			{
				for ( int i = 0 ; i < obj.acquisition.Length ; i++ )
				{
					Player.Acquisition acquisition = obj.acquisition[ i ];
					if ( acquisition != null && acquisition.campaignHash == campaignHash )
					{
						return acquisition;
					}
				}
			}

			return null;
		}

		public static Player.Acquisition GetOrganicAcquisition ( this Player obj )
		{
			if ( obj.acquisition != null && obj.acquisition.Length > 0 )
			{
				for ( int i = 0 ; i < obj.acquisition.Length ; i++ )
				{
					Player.Acquisition acquisition = obj.acquisition[ i ];
					// status is compared with == against the CONVERSION_STATUS_ORGANIC constant,
					// so a status that differs only in letter case does not match, and any later
					// organic entries are ignored.
					if ( acquisition != null && acquisition.status == AppsFlyerTrackerCallbacks.CONVERSION_STATUS_ORGANIC )
					{
						return acquisition;
					}
				}
			}

			return null;
		}
	}
}
