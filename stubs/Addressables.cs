// Stand-in for Unity's Addressables (Addressables, AsyncOperationHandle, AsyncOperationStatus,
// IResourceLocation). An address is a file path without extension under RuntimePath, found as
// Resources finds its files. Loads complete on the next frame; Release unloads the asset, which
// then equals null.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace UnityEngine.AddressableAssets
{
	public static class Addressables
	{
		public static string RuntimePath => System.IO.Path.Combine(AppContext.BaseDirectory, "Addressables");

		/// <summary>
		/// The type argument is ignored here, while Addressables returns only locations whose
		/// resource type matches.
		/// </summary>
		public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key, Type type = null) =>
			new AsyncOperationHandle<IList<IResourceLocation>>(() =>
				AssetFiles.Find(RuntimePath, key.ToString()).Select(file => (IResourceLocation)new Location()).ToList());

		public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) =>
			new AsyncOperationHandle<TObject>(() => (TObject)(object)AssetFiles.Load(RuntimePath, key.ToString(), typeof(TObject)));

		public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
		{
			// Release unloads the asset at once, even if other handles still hold it; Addressables
			// counts references and unloads on the last release.
			if (handle.Result is Object asset) AssetFiles.Unload(asset);
		}

		sealed class Location : IResourceLocation { }
	}
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
	public interface IResourceLocation { }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
	public enum AsyncOperationStatus { None, Succeeded, Failed }

	public class AsyncOperationHandle<TObject>
	{
		readonly Func<TObject> m_Load;
		Action<AsyncOperationHandle<TObject>> m_Completed;

		internal AsyncOperationHandle(Func<TObject> load)
		{
			m_Load = load;
			StandIn.s_Later.Add(Complete);
		}

		public TObject Result { get; private set; }

		public AsyncOperationStatus Status { get; private set; }

		public bool IsDone => Status != AsyncOperationStatus.None;

		public event Action<AsyncOperationHandle<TObject>> Completed
		{
			add { if (IsDone) value(this); else m_Completed += value; }
			remove => m_Completed -= value;
		}

		public TObject WaitForCompletion()
		{
			Complete();
			return Result;
		}

		void Complete()
		{
			if (IsDone) return;
			Result = m_Load();
			Status = Result != null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
			m_Completed?.Invoke(this);
		}
	}
}
