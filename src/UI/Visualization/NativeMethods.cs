/*
 * Declares managed mirrors of Win32 and COM structures for platform invoke, plus a null handle
 * value and an HRESULT success test. Each structure is a class with sequential layout, so it is
 * passed to native code by reference with its fields in declared order.
 */
namespace ELDENIA.Arena.UI.Visualization {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.Security.Permissions;
    using Microsoft.Win32;

    /// <devdoc>
    ///    This class is for native structures and helpers that are safe for anyone to use.
    /// </devdoc>
    internal class NativeMethods {
        /// <summary>
        /// Pairs no owning object with a zero handle, for native parameters that take an optional
        /// handle.
        /// </summary>
        public static HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);

        public NativeMethods() {
        }

        /// <summary>
        /// Character range of a rich edit control, from cpMin to cpMax.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class CHARRANGE {
            public int cpMin;
            public int cpMax;
        }

        /// <summary>
        /// Layout of the COM storage statistics structure. The name is a wide-character string
        /// pointer and sizes and times are 64-bit. The class identifier is spelled out as its GUID
        /// parts: one 4-byte, two 2-byte and eight 1-byte fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class STATSTG {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pwcsName;
            public int type;
            [MarshalAs(UnmanagedType.I8)]
            public long cbSize;
            [MarshalAs(UnmanagedType.I8)]
            public long mtime;
            [MarshalAs(UnmanagedType.I8)]
            public long ctime;
            [MarshalAs(UnmanagedType.I8)]
            public long atime;
            [MarshalAs(UnmanagedType.I4)]
            public int grfMode;
            [MarshalAs(UnmanagedType.I4)]
            public int grfLocksSupported;
            public int clsid_data1;
            [MarshalAs(UnmanagedType.I2)]
            public short clsid_data2;
            [MarshalAs(UnmanagedType.I2)]
            public short clsid_data3;
            [MarshalAs(UnmanagedType.U1)]
            public byte clsid_b0;
            [MarshalAs(UnmanagedType.U1)]
            public byte clsid_b1;
            [MarshalAs(UnmanagedType.U1)]
            public byte clsid_b2;
            [MarshalAs(UnmanagedType.U1)]
            public byte clsid_b3;
            [MarshalAs(UnmanagedType.U1)]
            public byte clsid_b4;
            [MarshalAs(UnmanagedType.U1)]
            public byte clsid_b5;
            [MarshalAs(UnmanagedType.U1)]
            public byte clsid_b6;
            [MarshalAs(UnmanagedType.U1)]
            public byte clsid_b7;
            [MarshalAs(UnmanagedType.I4)]
            public int grfStateBits;
            [MarshalAs(UnmanagedType.I4)]
            public int reserved;
        }

        /// <summary>
        /// A 64-bit file time split into unsigned low and high 32-bit halves.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class FILETIME {
            public uint dwLowDateTime;
            public uint dwHighDateTime;
        }

        /// <summary>
        /// An HRESULT succeeds when its sign bit is clear. For example, 0 and 1 both pass, while
        /// any value with the high bit set is negative and fails.
        /// </summary>
        public static bool Succeeded(int hr) {
            return hr >= 0;
        }
    }
}
