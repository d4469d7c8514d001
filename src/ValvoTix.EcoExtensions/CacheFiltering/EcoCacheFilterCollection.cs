using System;
using System.Collections;
using System.Collections.Generic;

namespace ValvoTix.EcoExtensions.CacheFiltering
{
    /// <summary>
    /// A collection of <see cref="EcoCacheFilterCollectionItem"/> objects.
    /// </summary>
    public class EcoCacheFilterCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        public int Add(EcoCacheFilterCollectionItem item)
        {
            // CollectionBase validates the item first, so a null item is rejected with
            // ArgumentNullException. The return value is the zero-based index of the added item.
            return List.Add(item);
        }

        /// <summary>
        /// Inserts an item into the collection
        /// </summary>
        public void Insert(int index, EcoCacheFilterCollectionItem item)
        {
            List.Insert(index, item);
        }

        /// <summary>
        /// Removes the specified item from the collection.
        /// </summary>
        public void Remove(EcoCacheFilterCollectionItem item)
        {
            List.Remove(item);
        }

        /// <summary>
        /// Checks whether the collection contains the specified item.
        /// </summary>
        public bool Contains(EcoCacheFilterCollectionItem item)
        {
            return List.Contains(item);
        }

        /// <summary>
        /// Gets the index of the specified item. -1 is returned if the item can't be found.
        /// </summary>
        public int IndexOf(EcoCacheFilterCollectionItem item)
        {
            // Items are matched with Equals, which this item type does not override, so matching
            // is by reference. The first occurrence is found, and Remove takes only that one.
            return List.IndexOf(item);
        }

        /// <summary>
        /// Copies the collection to the specified array.
        /// </summary>
        public void CopyTo(EcoCacheFilterCollectionItem[] array, int index)
        {
            List.CopyTo(array, index);
        }

        /// <summary>
        /// Gets an item in the specified index.
        /// </summary>
        public EcoCacheFilterCollectionItem this[int index]
        {
            get
            {
                // Read-only, so the order of the chain can only change through Add, Insert and
                // Remove.
                return (EcoCacheFilterCollectionItem)List[index];
            }
        }
    }
}
