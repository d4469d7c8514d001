using System.ComponentModel;

namespace ValvoTix.EcoExtensions.CacheFiltering
{
    /// <summary>
    /// The EcoCacheFilterCollectionItem holds a reference to an ICacheFilter object.
    /// It is relevant only when being part of a EcoCacheFilterCollection collection.
    /// </summary>
    [TypeConverter(typeof(EcoCacheFilterListItemConverter))]
    public class EcoCacheFilterCollectionItem
    {
        /// <summary>
        /// The reference to the ICacheFilter object.
        /// </summary>
        private ICacheFilter cacheFilter;

        /// <summary>
        /// This constructor takes no arguments and is the only one provided
        /// for the EcoCacheFilterCollectionItem class.
        /// </summary>
        public EcoCacheFilterCollectionItem()
        {
            
        }

        /// <summary>
        /// Accessor for the cacheFilter field.
        /// </summary>
        public ICacheFilter CacheFilter
        {
            get
            {
                return cacheFilter;
            }
            set
            {
                // Null is allowed, and the plugin then skips the item when it builds its chain. A
                // newly assigned filter takes part only once the plugin's Enabled is set to true
                // again.
                cacheFilter = value;
            }
        }
    }
}
