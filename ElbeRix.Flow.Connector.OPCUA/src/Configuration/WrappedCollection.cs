/*
 * Presents a List of raw OPC objects as an IList of wrappers. Reads (enumeration, indexer, CopyTo)
 * call CreateWrappedInstance on the stored elements each time. Writes (Add, Insert, indexer set)
 * store item.ToOPC(), so the list holds only unwrapped values. Lookups compare unwrapped values
 * with TOPC.Equals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    /// <summary>
    /// A collection of <see cref="WrappedOPCType{T}"/> objects.
    /// </summary>
    /// <typeparam name="TWrapper"><see cref="WrappedOPCType{T}"/></typeparam>
    /// <typeparam name="TOPC"><see cref="WrappedOPCType{T}.OPCType"/>></typeparam>
    public abstract class WrappedCollection<TWrapper, TOPC> : IList<TWrapper> where TWrapper : WrappedOPCType<TOPC>
    {
        /// <summary>
        /// This is the same List instance the subclass passed in, not a copy, so changes made here
        /// and in the caller's list are visible to both.
        /// </summary>
        private readonly List<TOPC> collection;

        public abstract TWrapper CreateWrappedInstance(TOPC obj);

        protected WrappedCollection(List<TOPC> collection)
        {
            this.collection = collection;
        }

        public IEnumerator<TWrapper> GetEnumerator()
        {
            return collection.Select(CreateWrappedInstance).GetEnumerator();
        }
        
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        
        public void Add(TWrapper item)
        {
            // Null items are ignored: Add and Insert store nothing, Contains returns false and
            // IndexOf returns -1.
            if (item == null) return;
            
            collection.Add(item.ToOPC());
        }
        
        public void Clear()
        {
            collection.Clear();
        }

        public bool Contains(TWrapper item)
        {
            return item != null && collection.Any(c => c.Equals(item.ToOPC()));
        }

        public void CopyTo(TWrapper[] array, int arrayIndex)
        {
            // Every element is wrapped into a temporary array first, so Array.CopyTo throws when
            // the target lacks room from arrayIndex onward.
            collection.Select(CreateWrappedInstance).ToArray().CopyTo(array, arrayIndex);
        }

        public bool Remove(TWrapper item)
        {
            if (item == null) return false;
            
            collection.Remove(item.ToOPC());
            return true;
        }

        public int Count => collection.Count;
        public bool IsReadOnly => false;

        public int IndexOf(TWrapper item)
        {
            if (item == null) return -1;
            
            return collection.FirstIndexWhere(c => c.Equals(item.ToOPC()));
        }

        public void Insert(int index, TWrapper item)
        {
            if (item != null)
            {
                collection.Insert(index, item.ToOPC());
            }
        }

        public void RemoveAt(int index)
        {
            // The index refers to the backing list, so wrapped and raw positions are the same.
            collection.RemoveAt(index);
        }

        public TWrapper this[int index]
        {
            get { return CreateWrappedInstance(collection[index]); }
            set { collection[index] = value.ToOPC(); }
        }
    }
}
