/*
 * Converts between a managed T[] and a native block laid out as a 4-byte element count followed by
 * the elements, packed at a stride of Marshal.SizeOf(T). The native memory comes from AllocHGlobal
 * and is released by CleanUpNativeData.
 */
using System;
using System.Runtime.InteropServices;

namespace VelreFen.QuickStep.Common.Marshaler
{
    /// <summary>
    /// Generic custom array marshaler
    /// </summary>
    /// <typeparam name="T">Array element type</typeparam>
    public class ArrayMarshaler<T> : ICustomMarshaler
    {
        /// <summary>
        /// The cookie is ignored, and every call returns a new instance that holds no state.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return new ArrayMarshaler<T>();
        }

        /// <summary>
        /// Convert a native count-prefixed array to a managed array.
        /// </summary>
        /// <param name="pNativeData">pointer to native count-prefixed array</param>
        public Object MarshalNativeToManaged(IntPtr pNativeData)
        {
            if (IntPtr.Zero == pNativeData) return null;
            //get the count of elements in array
            int count = Marshal.ReadInt32(pNativeData);
            // A negative count makes this allocation throw, and a count of 0 gives an empty array.
            T[] arrayData = new T[count];
            //copy element size
            int nativeDataSize = Marshal.SizeOf(typeof(T));
            for (int i = 0; i < count; i++)
            {
                // Example: for T = int, element 2 is read at offset 4 + 4 * 2 = 12.
                arrayData[i] = Marshal.PtrToStructure<T>(pNativeData + 4 + nativeDataSize * i);
            }
            return arrayData;
        }

        public IntPtr MarshalManagedToNative(Object ManagedObject)
        {
            if (ManagedObject == null) return IntPtr.Zero;
            // Throws InvalidCastException if the object is not a T[].
            T[] objArray = (T[])ManagedObject;
            // size of one element
            int nativeDataSize = Marshal.SizeOf(typeof(T));
            //allocate enough memory to store all elements plus the int that stores number of elements
            IntPtr pNativeData = Marshal.AllocHGlobal(4 + nativeDataSize * objArray.Length);
            //write number of elements
            Marshal.WriteInt32(pNativeData, objArray.Length);
            //write the actual elements
            for (int i = 0; i < objArray.Length; i++)
            {
                // fDeleteOld is false because the block is freshly allocated and holds nothing to
                // release.
                Marshal.StructureToPtr(objArray[i], pNativeData + 4 + nativeDataSize * i, false);
            }
            return pNativeData;
        }

        /// <summary>
        /// Free memory allocted by unmanaged heap
        /// </summary>
        /// <param name="pNativeData">pointer</param>
        public void CleanUpNativeData(IntPtr pNativeData)
        {
            Marshal.FreeHGlobal(pNativeData);
        }

        public void CleanUpManagedData(Object ManagedObj) { }

        public int GetNativeDataSize()
        {
            // Covers the count plus one element only, not a whole array; for T = double this is
            // 12.
            return 4 + Marshal.SizeOf(typeof(T));
        }
    }
}
