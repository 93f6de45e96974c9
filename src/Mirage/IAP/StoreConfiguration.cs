/*
 * Defines a ScriptableObject asset, creatable from Unity's Create menu, that holds the product
 * list and the two Android public keys. The getters read the serialized fields directly, and the
 * id helpers turn the product array into string arrays in the same order.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Pelsara.Mirage.IAP
{
    [CreateAssetMenu]
    public class StoreConfiguration : ScriptableObject
    {
        /// <summary>
        /// FormerlySerializedAs keeps products saved under the name "iosBundles" loading into this
        /// field.
        /// </summary>
        [SerializeField, FormerlySerializedAs("iosBundles")]
        private ProductInfo[] bundles;
        
        /// <summary>
        /// Not marked SerializeField, so Unity does not save this value with the asset.
        /// </summary>
        private bool useProductionKeys;

        [SerializeField]
        private string androidPublicKeyProduction;

        [SerializeField]
        private string androidPublicKeyDebug;

        public string AndroidPublicKeyProduction
        {
            get { return androidPublicKeyProduction; }
        }

        public string AndroidPublicKeyDebug
        {
            get { return androidPublicKeyDebug; }
        }

        public ProductInfo[] ProductBundles
        {
            get { return bundles; }
        }

        /// <summary>
        /// Returns the production key when useProductionKeys is true, otherwise the debug key.
        /// </summary>
        public string GetAndroidPublicKey()
		{
			if (useProductionKeys)
			{
				return androidPublicKeyProduction;			
			}
			
			return androidPublicKeyDebug;
		}

        /// <summary>
        /// The result has one entry per bundle in array order; for three bundles the ids sit at
        /// index 0 to 2.
        /// </summary>
        public string[] GetiOSBundleIds()
        {
            string[] bundleIds = new string[bundles.Length];

            for (int i = 0; i < bundleIds.Length; i++)
            {
                bundleIds[i] = bundles[i].ProductId;
            }

            return bundleIds;
        }

        public string[] GetAndroidBundleIds()
        {
            string[] bundleIds = new string[bundles.Length];

            for (int i = 0; i < bundleIds.Length; i++)
            {
                bundleIds[i] = bundles[i].ProductId;
            }

            return bundleIds;
        }
    }
}
