using System;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Script.Addressable
{
    /// <summary>
    /// Thin wrapper over Addressables.
    /// </summary>
    public static class AddressableAsset
    {
        public static bool Exist(string address)
        {
            var handle = Addressables.LoadResourceLocationsAsync(address);
            bool exist = handle.WaitForCompletion().Count > 0;
            Addressables.Release(handle);

            return exist;
        }
    }

    public static class AddressableAsset<T> where T : UnityEngine.Object
    {
        public class Data
        {
            /// <summary>
            /// Releases the loaded asset; call it once the asset is no longer used.
            /// </summary>
            public Action releaseAction;
        }

        /// <summary>
        /// onLoaded gets the asset on a later frame, onFailed runs when it could not be loaded.
        /// </summary>
        public static void LoadAsync(string address, Action<T, Data> onLoaded, Action onFailed)
        {
            Addressables.LoadAssetAsync<T>(address).Completed += handle =>
            {
                if (handle.Status == AsyncOperationStatus.Succeeded)
                {
                    onLoaded(handle.Result, new Data() { releaseAction = () => Addressables.Release(handle) });
                }
                else
                {
                    onFailed?.Invoke();
                }
            };
        }
    }
}
