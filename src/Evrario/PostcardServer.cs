using System.Collections;
using Core.Utils;

namespace Evrario
{
	/// <summary>
	/// Requests the postcards (PostcardData documents) from the server and answers its delegate.
	/// </summary>
	public class PostcardServer
	{
		public interface IDelegate
		{
			void GetPostcardsSuccess(ResponseObjectHandler objHandler);
			void GetPostcardsFail(Hashtable error);
		}

		private const string BUNDLE_FOLDER = "files/postcards/";

		private IDelegate m_delegate;

		/// <summary>
		/// The postcard bundles' base address: the game server's postcards folder.
		/// </summary>
		public static string GetBundleBaseURL()
		{
			return MonoSingleton<Server>.Instance.BaseURL + BUNDLE_FOLDER;
		}

		public PostcardServer(IDelegate postcardDelegate)
		{
			m_delegate = postcardDelegate;
		}

		/// <summary>
		/// A cached answer is handed on like the server's.
		/// </summary>
		public void GetPostcards()
		{
			Request requestObject = new Request()
			{
				method = "GET",
				endpoint = "postcards",
				cacheToDisk = true
			};

			MonoSingleton<Server>.Instance.QueueRequest(requestObject, null, HandleError, HandleSuccess, HandleSuccess);
		}

		private void HandleSuccess(ResponseObjectHandler objHandler)
		{
			m_delegate.GetPostcardsSuccess(objHandler);
		}

		private void HandleError(Hashtable error)
		{
			m_delegate.GetPostcardsFail(error);
		}
	}
}
