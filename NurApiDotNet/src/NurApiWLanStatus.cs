/*
 * Holds one WLAN module status record. Fields stay in declaration order, and MarshalAs gives each
 * array a fixed length, so the whole struct has one fixed size and can be copied to or from native
 * memory as a single block.
 */
using System;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Net.Sockets;


namespace NurApiDotNet
{
   public partial class NurApi
    {
        /// <summary>
        /// Marshalling maps each field by its position, so reordering or resizing any field shifts
        /// every field after it.
        /// </summary>
        public struct WLanStatus
        {
            public UInt32 wlan_status;
            public Int32 role;
            public UInt32 wlan_connection_status;
            public UInt32 profile_count;
            public Int32 lastError;
            public UInt32 ChipId;
            /// <summary>
            /// Each version text is copied as exactly 16 characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] FwVersion;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] PhyVersion;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] NwpVersion;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] HostDrvVersion;
            public UInt32 RomVersion;
            public UInt32 ip;
            public UInt32 gwip;
            /// <summary>
            /// A MAC address is six raw bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] mac;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] ssid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] connection_ssid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] connection_mac;
            public Int32 scanTime;
            public Int16 rssiMgmnt;
            public Int16 rssiDataCtrl;
            /// <summary>
            /// Ten reserved bytes end the record.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] reserved;
        }
    }
}
