/*
 * Map from int keys 0..Size-1 to values, stored in a fixed array of slots that each carry a valid
 * flag. Count is kept only by Add, Remove and Clear.
 */
using System;
using System.Runtime.CompilerServices;

namespace Exploder2D.Core
{
    class ArrayDictionary<T>
    {
        struct DicItem
        {
            public T data;
            public bool valid;
            
        }

        public Int32 Count;
        public Int32 Size;
        /// <summary>
        /// The slot array length is fixed at construction; keys index it directly.
        /// </summary>
        readonly DicItem[] dictionary;

        public ArrayDictionary(Int32 size)
        {
            dictionary = new DicItem[size];
            Size = size;
        }

        public Boolean ContainsKey(Int32 key)
        {
            // Keys at or above Size return false; negative keys are not range-checked and index
            // the array.
            return key<Size && dictionary[key].valid;
        }
        

        public T this[Int32 key]
        {
            // The indexer ignores the valid flag: reading an unset key returns its stored or
            // default data, and setting a value neither marks the key valid nor changes Count.
            get { return dictionary[key].data; }
            set { dictionary[key].data = value; }
        }


        public void Clear()
        {
            for (int i = 0; i < Size; i++)
            {
                dictionary[i].data = default(T);
                dictionary[i].valid = false;
            }
            Count = 0;
        }

        public void Add(Int32 key, T data)
        {
            // Adding a key that is already valid overwrites its data and still increments Count.
            dictionary[key].valid = true;
            dictionary[key].data = data;
            Count++;
        }

        public void Remove(int key)
        {
            // Only the flag is cleared; the old data stays in the slot until it is overwritten or
            // Clear runs.
            dictionary[key].valid = false;
            Count--;
        }

        public T[] ToArray()
        {
            // Copies values in key order and returns as soon as Count values are found. For
            // example, Size 5 with keys 1 and 3 valid returns [data1, data3]. When Count is 0, or
            // fewer valid slots exist than Count, it returns null.
            T[] array = new T[Count];
            int j = 0;
            for (int i = 0; i < Size; i++)
            {
                if (dictionary[i].valid)
                {
                    array[j++] = dictionary[i].data;
                    if (j == Count)
                        return array;
                }
            }
            return null;
        }

        public Boolean TryGetValue(Int32 key, out T value) {
            DicItem di = dictionary[key];
            if (di.valid) {
                value = di.data;
                return true;
            } else {
                value = default(T);
                return false;
            }
        }

        public T GetFirstValue() {
            // Returns the value at the lowest valid key, or the default value when no key is
            // valid.
            for (int i = 0; i < Size; i++) {
                DicItem di = dictionary [i];
                if (di.valid) {
                    return di.data;
                }
            }
            return default(T);
        }
        
    }
}
