using System;
using System.IO;
using System.Collections;
using System.Text;

namespace RennoTra.VocabularyData
{
    /// <summary>
    /// Represent a base collection data object
    /// </summary>
    public class DataCollectionBase : IList 
    {
        /// <summary>
        /// Internal data item class
        /// </summary>
        public class DataItem
        {
            /// <summary>
            /// Byte offset and byte count of one UTF-8 record in the data file.
            /// </summary>
            private long _pos;
            private int _len;
            /// <summary>
            /// Once set, the indexer returns this object instead of reading the file. The indexer's
            /// own reads do not set it.
            /// </summary>
            private object _obj;

            /// <summary>
            /// Initialize a new instance of the DataItem class with the specifieed position and size
            /// </summary>
            /// <param name="position"></param>
            /// <param name="length"></param>
            public DataItem(long position, int length)
            {
                _pos = position; 
                _len = length;
                _obj = null;
            }
            /// <summary>
            /// Initialize a new instance of the DataItem class with the specifieed position, size and object
            /// </summary>
            /// <param name="position"></param>
            /// <param name="length"></param>
            /// <param name="obj"></param>
            public DataItem(long position, int length, object obj) : this(position, length)
            {
                _obj = obj;
            }
            /// <summary>
            /// Position in data file
            /// </summary>
            public long Position
            {
                get {return _pos;}
                set {_pos = value;}
            }
            /// <summary>
            /// Size of data
            /// </summary>
            public int Length
            {
                get {return _len;}
                set {_len = value;}
            }
            /// <summary>
            /// Instance of element
            /// </summary>
            public object Object
            {
                get {return _obj;}
                set {_obj = value;}
            }
        }


        /// <summary>
        /// Represent a data enumerator object
        /// </summary>
        public struct DataCollectionEnumerator : IEnumerator
        {
            /// <summary>
            /// Starts at -1, before the first element, so the first MoveNext lands on index 0.
            /// </summary>
            private int _currentIndex;
            private IList _datalist;

            /// <summary>
            /// Initialize a new instance of the DataCollectionEnumerator class with the specified lis
            /// </summary>
            /// <param name="datalist">data list object</param>
            public DataCollectionEnumerator(IList datalist)
            {
                _currentIndex = -1;
                _datalist = datalist;
            }

            /// <summary>
            /// Resets the enumerator to its initial position
            /// </summary>
            public void Reset()
            {
                _currentIndex = -1;
            }

            /// <summary>
            /// Gets the current element in the collection
            /// </summary>
            /// <returns>returns the current element in the collection</returns>
            public object Current
            {
                get 
                { 
                    // Goes through the collection's indexer, so enumerating a file-backed
                    // collection reads and parses each record that has no cached object. Calling
                    // Current before MoveNext or past the end fails in that indexer.
                    return _datalist[_currentIndex];
                }
            }

            /// <summary>
            /// Advances the enumerator to the next element of the collection
            /// </summary>
            /// <returns></returns>
            public bool MoveNext()
            {
                _currentIndex++;
                // Count is read on every step and no version is checked, so changes during
                // enumeration do not throw. Removing an earlier element makes the next one be
                // skipped.
                if (_currentIndex < _datalist.Count) return true;
                return false;
            }
        }

        /// <summary>
        /// Streem with data
        /// </summary>
        protected FileStream mFS;

        /// <summary>
        /// internal list
        /// </summary>
        protected IList mList;
        /// <summary>
        /// Initialize a new instance of the DataCollection class
        /// </summary>
        public DataCollectionBase()
        {
            mList = new ArrayList();
        }
        /// <summary>
        /// Initialize a new instance of the DataCollection class with the specified FileStream
        /// </summary>
        /// <param name="fs">FileStream object</param>
        public DataCollectionBase(FileStream fs) : this()
        {
            // With a stream, entries may be DataItem placeholders that the indexer resolves by
            // reading the file. Without one, entries are returned as stored.
            mFS = fs;
        }

        /// <summary>
        /// Internal list
        /// </summary>
        protected IList List
        {
            get {return mList;}
        }

        /// <summary>
        /// Removes all elements from the collection.
        /// </summary>
        public virtual void Clear() 
        {
            mList.Clear();
        }

        /// <summary>
        /// Removes the element at the specified index of the collection.
        /// </summary>
        public virtual void RemoveAt(int index)
        {
            mList.RemoveAt(index);
        }

        /// <summary>
        /// Returns object from specified information
        /// </summary>
        /// <param name="dataitem">data information</param>
        /// <param name="data">string data</param>
        /// <returns></returns>
        protected virtual object GetObject(DataItem dataitem, string data)
        {
            // Subclasses turn a record's text into an element; this base version yields null.
            return null;
        }

        /// <summary>
        /// Synchronize data with specified collection
        /// </summary>
        /// <param name="clone">clone collection</param>
        /// <returns></returns>
        protected bool Synchronize(DataCollectionBase clone)
        {
            // Proceeds only when both collections report the same hash code; otherwise nothing
            // changes.
            if (this.GetHashCode()!=clone.GetHashCode()) 
            {
                return false;
            }
            bool IsChanging = false;
            foreach (object o in clone.List)
            {
                if (this.mList.Contains(o)) continue;
                this.mList.Add(o);
                IsChanging = true;
            }
            // delete if there are some source not existed into clone
            for (int I=0; I<Count; I++)
                if (!clone.List.Contains(this.mList[I])) 
                {
                    RemoveAt(I);
                    IsChanging = true;
                    I--;
                }
            return IsChanging;
        }

        /// <summary>
        /// Gets a value indicating whether the IList is read-only.
        /// </summary>
        public bool IsReadOnly 
        {
            get {return mList.IsReadOnly;}
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        public object this[int index]
        {
            get 
            {
                if (mFS == null) return mList[index];
                // Elements stored directly, not as placeholders, are returned unchanged even when
                // a stream is set.
                if (!(mList[index] is DataItem)) return mList[index];

                DataItem item = (DataItem) mList[index];
                if (item.Object != null) return item.Object;

                // Moves the shared stream position. Each uncached access seeks, reads and parses
                // again, giving a new object each time.
                mFS.Seek(item.Position, SeekOrigin.Begin);
                byte[] data = new byte[item.Length];
                mFS.Read(data, 0, data.Length);
                // The record is decoded as UTF-8, matching Length as a byte count.
                return GetObject(item, Encoding.UTF8.GetString(data));
            }
            set 
            {
                // A placeholder slot keeps its DataItem, so its file position survives, and the
                // new value is cached in it. Assigning a DataItem, or writing a slot that holds an
                // element, replaces the slot.
                if (mList[index] is DataItem && !(value is DataItem)) 
                {
                    DataItem item = (DataItem) mList[index];
                    if (item.Object == null) 
                    {
                        item.Object = value;
                    }
                    else if (!((this[index]).Equals(value))) 
                    {
                        item.Object = value;
                    }
                }
                else
                {
                    this.mList[index] = value;
                }
            }
        }
        /// <summary>
        /// Adds element at the specified index into the collection
        /// </summary>
        /// <param name="index">index value</param>
        /// <param name="value">value of Card</param>
        public void Insert(int index, object value)
        {
            mList.Insert(index, value);
        }
        /// <summary>
        /// Removes element with the specified value from collection
        /// </summary>
        /// <param name="value">object</param>
        public void Remove(object value) 
        {
            mList.Remove(value);
        }
        /// <summary>
        /// Determines whether element with the specified value in the collection
        /// </summary>
        /// <param name="value">object</param>
        /// <returns></returns>
        public bool Contains(object value) 
        {
            return mList.Contains(value);
        }
        /// <summary>
        /// Gets the index in the Cards of the first occurrence of the specified element
        /// </summary>
        /// <param name="value">value for search</param>
        /// <returns>zero-based index, if value exist; otherwise, -1</returns>
        public int IndexOf(object value) 
        {
            return mList.IndexOf(value);
        }
        /// <summary>
        /// Adds element into the collection
        /// </summary>
        /// <param name="value">element object</param>
        /// <returns></returns>
        public int Add(object value) 
        {
            return mList.Add(value);
        }
        /// <summary>
        /// Gets a value indicating whether the IList has a fixed size.
        /// </summary>
        public bool IsFixedSize 
        {
            get 
            {
                return mList.IsFixedSize;
            }
        }

        /// <summary>
        /// Gets a value indicating whether access to the ICollection is synchronized (thread-safe).
        /// </summary>
        public bool IsSynchronized 
        {
            get 
            {
                return mList.IsSynchronized;
            }
        }

        /// <summary>
        /// Gets the number of elements contained in the ICollection.
        /// </summary>
        public virtual int Count 
        {
            get 
            {
                return mList.Count;
            }
        }

        /// <summary>
        /// Copies the elements of the ICollection to an Array, starting at a particular Array index.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            mList.CopyTo(array, index);
        }
        /// <summary>
        /// Gets an object that can be used to synchronize access to the ICollection.
        /// </summary>
        public object SyncRoot 
        {
            get 
            {
                return mList.SyncRoot;
            }
        }

        /// <summary>
        /// Returns an enumerator that can iterate through a collection.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // Passing this rather than mList makes enumeration resolve placeholders through the
            // indexer.
            return new DataCollectionEnumerator(this);
        }
    }
}
