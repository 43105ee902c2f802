/*
 * Copies marshalable structs to and from byte arrays with Marshal. Each copy pins the array with a
 * GCHandle so its address cannot move until the copy is done. Sizes come from Marshal.SizeOf of
 * the value. Reads start at index zero or at a given offset.
 */
using System;
using System.Runtime.InteropServices;

internal class PacketUtil
{
    public PacketUtil()
    {
    }

    public static byte[] RawSerialize(object anything)
    {
        // The new array is exactly the struct's unmanaged size. For example, a sequential struct
        // of an int and a short with default packing gives 8 bytes.
        int rawsize = Marshal.SizeOf(anything);
        byte[] rawdatas = new byte[rawsize];
        GCHandle pin = GCHandle.Alloc(rawdatas, GCHandleType.Pinned);
        IntPtr buffer = Marshal.UnsafeAddrOfPinnedArrayElement(rawdatas, 0);
        Marshal.StructureToPtr(anything, buffer, false);
        pin.Free();
        return rawdatas;
    }

    /// <summary>
    /// Writes from index 0 of the caller's buffer and returns the number of bytes written. The
    /// buffer must hold at least Marshal.SizeOf(anything) bytes.
    /// </summary>
    public static int RawSerializeWithBuffer(byte[] buffer, object anything)
    {
        int rawsize = Marshal.SizeOf(anything);
        GCHandle pin = GCHandle.Alloc(buffer, GCHandleType.Pinned);
        IntPtr bufferIntp = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
        Marshal.StructureToPtr(anything, bufferIntp, false);
        pin.Free();
        return rawsize;
    }

    public static object RawDeSerialize(byte[] RawData, Type ShmData)
    {
        GCHandle pin = GCHandle.Alloc(RawData, GCHandleType.Pinned);
        IntPtr intPtr = Marshal.UnsafeAddrOfPinnedArrayElement(RawData, 0);
        object anything = Marshal.PtrToStructure(intPtr, ShmData);
        pin.Free();
        return anything;
    }

    /// <summary>
    /// offset is an array index, and the struct is read from that byte on. For example, offset 4
    /// reads from the fifth byte.
    /// </summary>
    public static object RawDeSerialize(byte[] RawData, Type ShmData, int offset)
    {
        GCHandle pin = GCHandle.Alloc(RawData, GCHandleType.Pinned);
        IntPtr intPtr = Marshal.UnsafeAddrOfPinnedArrayElement(RawData, offset);
        object anything = Marshal.PtrToStructure(intPtr, ShmData);
        pin.Free();
        return anything;
    }

    /// <summary>
    /// Generic form of the zero-offset read that returns the struct already cast to T.
    /// </summary>
    public static T DeSerialize<T>(byte[] RawData) where T : struct
    {
        GCHandle pin = GCHandle.Alloc(RawData, GCHandleType.Pinned);
        IntPtr intPtr = Marshal.UnsafeAddrOfPinnedArrayElement(RawData, 0);
        object anything = Marshal.PtrToStructure(intPtr, typeof(T));
        pin.Free();
        return (T)anything;
    }
}
