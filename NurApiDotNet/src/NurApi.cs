using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;

namespace NurApiDotNet
{
    public partial class NurApi
    {
        /**
         * Single tag found by the module, with operations addressed to it by its EPC
         */
        public partial class Tag : ICloneable
        {
            public void Inventory(int rounds, int Q, int session)
            {
                // The tag buffer is cleared first so that the count returned by the select-by-EPC
                // inventory covers only this round, not tags left from earlier calls.
                hApi.ClearTags();
                int numTagsMem = hApi.InventorySelectByEPC(rounds, Q, session, false, epc).numTagsMem;
                // Exactly one tag must match this EPC; zero means the tag was not seen, and more
                // than one means the EPC is not unique in the field, so neither case updates this
                // object.
                if (numTagsMem != 1)
                    throw new NurApiException("Tag not available");

                // FetchTags(true) is indexed at [0] without a length check, which relies on the
                // count check above having guaranteed one tag in memory.
                Tag found = hApi.FetchTags(true)[0];
                // Only the signal and location fields are refreshed from the fresh read; the EPC
                // and other identity fields of this object stay as they were.
                rssi = found.rssi;
                scaledRssi = found.scaledRssi;
                timestamp = found.timestamp;
                frequency = found.frequency;
                antennaId = found.antennaId;
            }

            public void Inventory()
            {
                // Defaults are two rounds, Q = 1 and session 0; a Q of 1 gives 2^1 = 2 slots per
                // round, which is enough when only one matching tag is expected.
                Inventory(2, 1, 0);
            }

            public TraceTagData TraceTag(int flags)
            {
                // Bit 0 of the flags is always forced on, so a caller passing 0 still gets
                // TraceTagByEPC called with flags = 1.
                return hApi.TraceTagByEPC(epc, flags | 1);
            }

            public void SetAccessPassword(uint passwd, bool secured, uint newPasswd)
            {
                hApi.SetAccessPasswordByEPC(passwd, secured, epc, newPasswd);
            }

            public uint GetAccessPassword(uint passwd, bool secured)
            {
                return hApi.GetAccessPasswordByEPC(passwd, secured, epc);
            }

            public void SetKillPassword(uint passwd, bool secured, uint newPasswd)
            {
                hApi.SetKillPasswordByEPC(passwd, secured, epc, newPasswd);
            }

            public uint GetKillPassword(uint passwd, bool secured)
            {
                return hApi.GetKillPasswordByEPC(passwd, secured, epc);
            }

            public void SetLock(uint passwd, uint memoryMask, uint action)
            {
                hApi.SetLockByEPC(passwd, epc, memoryMask, action);
            }

            public void OpenStateLock(uint memoryMask, uint action)
            {
                hApi.OpenStateLockByEPC(epc, memoryMask, action);
            }

            public void OpenStateLockRaw(uint lockMask, uint lockAction)
            {
                // The select mask is the whole EPC given as a bit count: a 12-byte EPC gives 12 *
                // 8 = 96 bits, starting at bit address 32 of bank 1, which is just past the 32
                // bits that come before the EPC in that bank.
                hApi.OpenStateLockRaw(1, 32u, epc, epc.Length * 8, lockMask, lockAction);
            }

            public void KillTag(uint passwd)
            {
                hApi.KillTagByEPC(passwd, epc);
            }

            public void BlockErase(byte erBank, uint erAddress, byte erWords)
            {
                // This overload sends password 0 with secured = false, so the erase is done
                // without an access password.
                hApi.EraseTagByEPC(0u, false, epc, erBank, erAddress, erWords);
            }

            /// <summary>
            /// This overload always sets secured = true, so the given password is used for the
            /// erase even when it is 0.
            /// </summary>
            public void BlockErase(uint passwd, byte erBank, uint erAddress, byte erWords)
            {
                hApi.EraseTagByEPC(passwd, true, epc, erBank, erAddress, erWords);
            }

            public void BlockWrite(uint passwd, byte bank, uint wrAddress, byte[] wrData, byte blSize)
            {
                // Secured is always true here; use the overload without a password for an
                // unsecured block write.
                hApi.BlockWriteByEPC(passwd, true, epc, bank, wrAddress, wrData, blSize);
            }

            public void BlockWrite(byte bank, uint wrAddress, byte[] wrData, byte blSize)
            {
                // Unsecured variant: password 0 is passed and the secured flag is false.
                hApi.BlockWriteByEPC(0u, false, epc, bank, wrAddress, wrData, blSize);
            }

            public ushort[] ReadPermalock(uint password, bool secured, uint bank, uint addr, uint range)
            {
                return hApi.ReadPermalockByEPC(password, secured, epc, bank, addr, range);
            }

            public void BlockPermalock(uint password, bool secured, uint bank, uint addr, uint range, ushort[] lockMask)
            {
                hApi.BlockPermalockByEPC(password, secured, epc, bank, addr, range, lockMask);
            }

            public void Gen2v2Untraceable(uint password, UntraceableParam utrParam)
            {
                // Unlike most operations in this class there is no secured flag; the password is
                // passed straight through with the EPC used as the select mask.
                hApi.Gen2v2UntraceableByEPC(password, epc, utrParam);
            }

            public AuthenticateResp Gen2v2Authenticate(AuthenticateParam authParam)
            {
                // No password is taken; only the EPC and the authenticate parameters are sent.
                return hApi.Gen2v2AuthenticateByEPC(epc, authParam);
            }

            public V2ReadBufferResp Gen2v2ReadBuffer(bool secured, uint password, ushort bitAddress, ushort bitCount)
            {
                return hApi.Gen2v2ReadBufferByEPC(secured, password, epc, bitAddress, bitCount);
            }
        }

        /**
         * Setting to define autotune mode / function
         */
        public struct AutotuneSetup
        {
            /// <summary>
            /// Mode 0 turns autotune off; threshold_dBm is used only in mode 2.
            /// </summary>
            public byte mode; 		//!< NUR_AUTOTUNE_MODE autotuning setup (0 = disable, 1 = calibration, 2 = reflective power mode)
            public sbyte threshold_dBm; //!< Threshold (in dBm) in reflective power mode
        }

        /**
        * Module setup structure holding all same setup fields that were directly available on NUR_TAGBUF structure in some earlier NURAPI versions
        *
        *	Use this to individually set module setup fields for faster access by module API (e.g. setting inventoryMask field combined with opCode = NUR_MODULESETUP_INVMASK)
        */
        public struct ModuleSetup
        {
            public int linkFreq; //!< Link Frequency ordinal number
            public int rxDecoding; //!< RX Decoding setup
            public int txLevel; //!< Field to define transmitter output power.
            public int txModulation; //!< Transmitter modulation transmitter modulation selection
            public int regionId; //!< The selected region in the NUR_TAGBUF struct is overridden.
            public int inventoryQ; //!< Inventory Q used.
            public int inventorySession; //!< The selected inventory session
            public int inventoryRounds; //!< Number of inventory rounds that device executes autonomously
            public int antennaMask; //!< Antenna mask. Each nonzero bit starting from 0x1 contains the state (enabled / disabled) of the corresponding antenna (1 for enabled).
            public int scanSingleTriggerTimeout; //!< Timeout for how long a scan mode inventory will automatically turn off. Time in seconds.
            public int inventoryTriggerTimeout; //!< Timeout for how long a trigger started inventoring will automatically turn off. Time in seconds.
            public int selectedAntenna; //!< The SW selected reader antenna.
            public uint opFlags; //!< Inventory module operation flags
            public int inventoryTarget; //!< Inventory modules target (A = 0, B = 1)
            public int inventoryEpcLength; //!< Defines the range where anticollision algorithm search for tags.
            public RssiFilter readRssiFilter; //!< Read Rssi filtering setup
            public RssiFilter writeRssiFilter; //!< Write Rssi filtering setup
            public RssiFilter inventoryRssiFilter; //!< Inventory Rssi filtering setup
            public int readTO; //!< Read Timeout in ms (0 to disabled)
            public int writeTO; //!< Write Timeout in ms (0 to disabled)
            public int lockTO; //!< Lock Timeout in ms (0 to disabled)
            public int killTO; //!< Kill Timeout in ms (0 to disabled)
            public int periodSetup; //!< Period of autonomous inventory rounds in microseconds. Set to 0 to disable.
            /// <summary>
            /// Arrays marked ByValArray must hold exactly SizeConst elements when this struct is
            /// marshalled; with fewer elements marshalling fails, and extra elements are not sent.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public int[] perAntPower; //!< Settings for tx level per antenna A1-A4 (dBm*100)
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public int[] perAntOffset; //!< Settings for tx level offset per antenna A1-A4 (in dBm*100)
            public uint antennaMaskEx; //!< Mask to enable desired antennas in devices with multiple ports.
            public AutotuneSetup autotune; //!< Autotune settings
            /// <summary>
            /// Same layout rule as perAntPower, but covering 32 antennas instead of 4; values are
            /// dBm*100, so 27 dBm is stored as 2700.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public int[] antPowerEx;//!< Settings for tx level per antenna A1-A32 (in dBm*100)
            public int rxSensitivity; //!< RF RX Sensitivity in dBm
        }

        /*****************************************************************************/
        /* WLAN Module control's                                                     */
        /*****************************************************************************/

        /**
         * WLAN profile structure that is present in multiple function exchanges.
         */
        public struct WLanProfile
        {
            public uint index; /**< Profile index, use from 0 to profile_max_count - 1*/
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] ssid;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] mac;
            /// <summary>
            /// These values follow WLAN_SECTYPE, not WLAN_SCAN_SECTYPE; the two enums disagree for
            /// WPA2 (2 here, 3 in scan results).
            /// </summary>
            public byte secType; /**< Security type. From WLAN_SECTYPE or custom if more than 0x20*/

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] secKey; /**< Key or password to authenticate*/

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] extUser; /**< Extended username. Depends on authentication protocol*/

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] anonUser; /**< Anonymous username. Depends on authentication protocol*/

            public byte certIndex;
            public uint eapMethod; /**< EAP method. From WLAN_EAP_METHOD */
            /// <summary>
            /// Every profile needs its own priority; 0 is the lowest.
            /// </summary>
            public uint priority; /**< Priority level. From 0 to profile_max_count - 1, should always be unique for every profile. (0 - the lowest priority)*/
        };

        /** \brief WLAN role */
        public enum WLAN_ROLE : int
        {
            /** \brief Role is set to STA - Wifi SDR connects to access point */
            ROLE_STA = 0,
            /** \brief Role is set to AQ - Accesspoint mode */
            ROLE_AP = 2,
            /** \brief Role is set to Wi-Fi direct mode */
            ROLE_P2P = 3,
            /** \brief WLAN role error if WLan_getRole() fails */
            ROLE_STA_ERR = -1,
            /** \brief WLAN role error if WLan_getRole() fails */
            ROLE_AP_ERR = -2,
            /** \brief WLAN role error if WLan_getRole() fails */
            ROLE_P2P_ERR = -3,
        };

        /** \brief WLAN security type */
        public enum WLAN_SECTYPE : int
        {
            /** \brief Open network */
            OPEN = 0,
            /** \brief WEP security */
            WEP = 1,
            /** \brief WPA security */
            WPA = 2,
            /** \brief WPA2 security */
            WPA2 = 2,
            /** \brief WPA Enterprise authentication */
            WPA_ENT = 5,
        };

        /** \brief WLAN security type in scan results.
        You can use secType in WLan profiles, but values in scan results are different. */
        public enum WLAN_SCAN_SECTYPE : int
        {
            OPEN = 0,
            WEP = 1,
            WPA = 2,
            WPA2 = 3,
        };

        /** \brief WLAN status */
        public enum WLAN_STATUS : int
        {
            /** \brief WLAN connection is in progress */
            CONNECTION = 1,
            /** \brief WLAN connection is established */
            CONNECTED = 2,
            /** \brief WLAN IP address assigned */
            IP_ACQUIRED = 4,
            /** \brief Leased from DHCP server */
            IP_LEASED = 8,
            /** \brief Failed to connect */
            CONNECTION_FAILED = 16
        };

        /** \brief EAP methods to use in profiles. */
        public enum WLAN_EAP_METHOD : int
        {
            /// <summary>
            /// The order sets the values: the members count up from 0, so inserting or reordering
            /// entries changes what is sent to the module.
            /// </summary>
            SL_ENT_EAP_METHOD_TLS = 0,
            SL_ENT_EAP_METHOD_TTLS_TLS,
            SL_ENT_EAP_METHOD_TTLS_MSCHAPv2,
            SL_ENT_EAP_METHOD_TTLS_PSK,
            SL_ENT_EAP_METHOD_PEAP0_TLS,
            SL_ENT_EAP_METHOD_PEAP0_MSCHAPv2,
            SL_ENT_EAP_METHOD_PEAP0_PSK,
            SL_ENT_EAP_METHOD_PEAP1_TLS,
            SL_ENT_EAP_METHOD_PEAP1_MSCHAPv2,
            SL_ENT_EAP_METHOD_PEAP1_PSK,
            SL_ENT_EAP_METHOD_FAST_AUTH_PROVISIONING,
            SL_ENT_EAP_METHOD_FAST_UNAUTH_PROVISIONING,
            SL_ENT_EAP_METHOD_FAST_NO_PROVISIONING
        };

        /**
        * WLAN scan result structure that is present in multiple function exchanges.
        */
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WLanScanResult
        {
            public byte index; /**< Found result index, from 0 to result_max_count - 1 */
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string ssid; /**< SSID */
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] mac; /**< MAC Address */
            public byte secType; /**< Security. From WLAN_SCAN_SECTYPE */
            public sbyte rssi; /**< Signal strength. Negative values that mean dBm */
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] reserved; /**< Reserved for future use. Always is 0.*/
        };



        /*****************************************************************************/
        /* EPC Enumeration extension to ConfigureProtocol command                    */
        /*****************************************************************************/

        /**
         * EPC generator, see struct NUR_EPCGEN
          */
        public struct EPCEnumInfo
        {
            public int ant; //!< Antenna port where EPCEnum is performed
            public int twAddr; //!< Field to define address of TID in tag memory (can be set to 0x80 for default TID address)
            public int twLen; //!< TID data length in short words (use 4 short words or more for unique EID reading)
            public int useBlWrite; //!< Use block write to set TID's
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] startVal; //!< Variable start value
            /// <summary>
            /// 0x30 is 48; the field comment pairs this with a 16-byte GS1 EPC.
            /// </summary>
            public int epcLen; //!< Set EPC length  (set 0x30 for GS1 EPC numbering (16 bytes))
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] baseEPC; //!< Base EPC (not including serial number), serial number part is incremented by device
            public int modAddr; //!< Variable value address
            public int bitLen; //!< Number of variable start to variable stop
            /// <summary>
            /// The documentation says this flag is ignored when the module has its own saved
            /// generation state.
            /// </summary>
            public bool bReset; //!< Restart EPC generation (if false, continue EPC generation from previous state) - Only relevant if the module does not have its state set.
        }

        /*****************************************************************************/

        /**
         * EPCEnumeration stream data. See fields meanings NUR_EPCENUM_STREAMDATA
         */
        public struct EPCEnumStreamData
        {
            public int epcLen; /**< EPC length */
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] lastEPC; /**< Current EPC */
            public int tidwAddr; /**< TID w address */
            public int tidLen; /**< TID len */
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] assignedTID; /**< Assigned TID */
        }

        /*****************************************************************************/
        /* Gen2v2 command structures and constants                                   */
        /*****************************************************************************/

        /** \brief Untraceable command params */
        public struct UntraceableParam
        {
			/// <summary>
			/// UnmanagedType.Bool marshals as a 4-byte int, so each of these flags takes 4 bytes in
			/// the native layout instead of 1.
			/// </summary>
			[MarshalAs(UnmanagedType.Bool)]
            public bool setU;
			[MarshalAs(UnmanagedType.Bool)]
            public bool rxAttn;
			[MarshalAs(UnmanagedType.Bool)]
            public bool hideEPC;
            public uint epcWordLen;
            public uint tidPolicy;
			[MarshalAs(UnmanagedType.Bool)]
            public bool hideUser;
            public uint rangePolicy;
        };

        /** \brief Authenticate command params */
        public struct AuthenticateParam
        {
            public uint csi;
            public uint rxLength;
            /// <summary>
            /// These bools have no MarshalAs attribute; the default struct marshalling also uses
            /// 4-byte BOOL, but keep that in mind if a different marshaller is used.
            /// </summary>
            public bool rxAttn;
            public bool reSelect;
            public uint timeout;
            public uint preTxWait;
            public uint msgBitLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] message;
        }

        /** \brief Authenticate command response */
        public struct AuthenticateResp
        {
            public int tagError;
            public int bitLength;
            /// <summary>
            /// The reply buffer has no fixed size here; its valid length is bitLength bits, for
            /// example 20 bits fill 3 bytes.
            /// </summary>
            public byte[] reply;
        }

        /** \brief ReadBuffer command response */
        public struct V2ReadBufferResp
        {
            public int bitLength;
            public byte[] buffer;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ClientInfoData
        {
            /// <summary>
            /// This is the native API handle for the client connection, a raw pointer with no
            /// SafeHandle wrapper.
            /// </summary>
            public IntPtr hApi;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string ip;
            public int port;
        }

        public struct CustomExchangeParams
        {
            public ushort txLen;
            public ushort rxLen;
            public uint rxTimeout;
            public uint asWrite;
            public uint appendHandle;
            public uint xorRN16;
            public uint txOnly;
            public uint noTxCRC;
            public uint noRxCRC;
            public uint txCRC5;
            public uint rxLenUnknown;
            public uint rxStripHandle;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] bitBuffer;
        }

        public struct CustomExchangeResponse
        {
            public int error;
            public byte[] tagBytes;
        }

        public struct CustomHoptable
        {
            public uint Count;
            public uint chTime;
            public uint silentTime;
            public uint maxLF;
            public uint Tari;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public uint[] freqs;
        }

        public struct CustomHoptableEx
        {
            public uint Count;
            public uint chTime;
            public uint silentTime;
            public uint maxLF;
            public uint Tari;
            public int lbtThresh;
            public uint maxTxLevel;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public uint[] freqs;
        }

        public struct DevInfoData
        {
            public byte status;
            public byte boardID;
            public byte boardType;
            public double temp;
            public int lightADC;
            public int tapADC;
            public byte IOstate;
            public int upTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] nurVer;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] serial;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] altSerial;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] nurName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] hwVer;
            public byte nurAntNum;
            public EthConfig eth;
        }

        public struct DeviceCapabilites
        {
            public bool fm0;
            public bool m2;
            public bool m4;
            public bool m8;
            public bool lf40k;
            public bool lf80k;
            public bool lf160k;
            public bool lf256k;
            public bool lf320k;
            public bool lf640k;
            public bool beep;
            public bool light;
            public bool tap;
            public bool tune;
            public bool scanChan;
            public bool invRead;
            public int maxTxdBm;
            public int txAttnStep;
            public int maxTxmW;
            public int txSteps;
            public int szTagBuffer;
            public int maxAnt;
            public int maxGPIO;
            public string chipVersion;
            public string moduleType;
            public uint moduleConfigFlags;
            public bool perAntPower;
            public bool perAntOffset;
            public bool gridAntenna;
            public bool beamAntenna;
            public bool fetchSingle;
            public bool antennaMap;
            public bool gen2ver2;
            public int gen2v2Support;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct EthConfig
        {
            public byte transport;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string title;
            public int version;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] ip;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] mask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] gw;
            public byte addrType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] staticip;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] mac;
            public int serverPort;
            public byte hostmode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] hostip;
            public int hostPort;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] reserved;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct GpioConfig
        {
            public int count;
            /// <summary>
            /// Exactly 7 entries must be present when marshalling; count gives how many of them are
            /// in use.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public GpioEntry[] entries;
        }

        /// <summary>
        /// Explicit offsets fix the native layout: each field starts on a 4-byte boundary and the
        /// entry is 20 bytes. Changing an offset moves every field after it.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Unicode)]
        public struct GpioEntry
        {
            /// <summary>
            /// The flag is marshalled as a 4-byte BOOL so that it fills offsets 0 to 3, before
            /// 'enabled' at offset 4.
            /// </summary>
            [FieldOffset(0)]
            [MarshalAs(UnmanagedType.Bool)]
            public bool available;
            [FieldOffset(4)]
            public bool enabled;
            [FieldOffset(8)]
            public int type;
            [FieldOffset(12)]
            public int edge;
            [FieldOffset(16)]
            public int action;
        }

        public struct GpioStatus
        {
            public bool enabled;
            public int type;
            public bool state;
        }

        public struct GridAntennaTuneResp
        {
            public int num;
            public int I1;
            public int Q1;
            public int dBm1;
            public int I2;
            public int Q2;
            public int dBm2;
        }

        public struct HopEventData
        {
            public byte hopTableId;
            public byte freqIdx;
            public uint freqKhz;
        }

        public struct IOChangeData
        {
            public bool sensor;
            public int source;
            public int dir;
        }

        /// <summary>
        /// The name string starts at offset 4, and with Unicode ByValTStr its 17 characters take 34
        /// bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Unicode)]
        private struct InternalAntennaMapping
        {
            [FieldOffset(0)]
            public int logical;
            [FieldOffset(4)]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
            public string name;
        }

        /// <summary>
        /// target, action and bank are packed into bytes 4 to 6; byte 7 is padding so that address
        /// starts at offset 8.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct InventoryExFilter
        {
            [FieldOffset(0)]
            [MarshalAs(UnmanagedType.Bool)]
            public bool truncate;
            [FieldOffset(4)]
            public byte target;
            [FieldOffset(5)]
            public byte action;
            [FieldOffset(6)]
            public byte bank;
            [FieldOffset(8)]
            public uint address;
            [FieldOffset(12)]
            public int maskBitLength;
            /// <summary>
            /// maskData holds at most 62 bytes, which is 496 bits, so maskBitLength must not go
            /// above 496.
            /// </summary>
            [FieldOffset(16)]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 62)]
            public byte[] maskData;
        }

        public struct InventoryExParams
        {
            public int Q;
            public int session;
            public int rounds;
            public int transitTime;
            public int inventoryTarget;
            public int inventorySelState;
        }

        public struct InventoryResponse
        {
            public int numTagsFound;
            public int numTagsMem;
            public int roundsDone;
            public int collisions;
            public int Q;
        }

        public struct InventoryStreamData
        {
            public int tagsAdded;
            public bool stopped;
            public int roundsDone;
            public int collisions;
            public int Q;
        }

        public struct IrInformation
        {
            public bool active;
            public uint type;
            public uint bank;
            public uint wAddress;
            public uint wLength;
        }

        public struct ModuleAuthResp
        {
            public int status;
            public int tagError;
            public int bitLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] reply;
        }

        public struct ModuleVersions
        {
            public char mode;
            public string primaryVersion;
            public string secondaryVersion;
        }

        [StructLayout(LayoutKind.Explicit)]
        public struct NXPAlarmStreamData
        {
            [FieldOffset(0)]
            [MarshalAs(UnmanagedType.Bool)]
            public bool stopped;
            [FieldOffset(4)]
            [MarshalAs(UnmanagedType.Bool)]
            public bool armed;
        }

        public delegate void NotificationCallbackDelegate(uint timestamp, int type, byte[] data);

        public struct NurDevCaps
        {
            public uint dwSize;
            public uint flagSet1;
            public uint flagSet2;
            public int maxTxdBm;
            public int txAttnStep;
            public ushort maxTxmW;
            public ushort txSteps;
            public ushort szTagBuffer;
            public ushort curCfgMaxAnt;
            public ushort curCfgMaxGPIO;
            public ushort chipVersion;
            public ushort moduleType;
            public uint moduleConfigFlags;
            public ushort gen2v2SupportLevel;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 96)]
            public byte[] reserved;
        }

        public struct PeriodicInventoryData
        {
            public int numTagsFound;
            public int numTagsMem;
            public int roundsDone;
            public int collisions;
            public int Q;
            public int error;
        }

        public struct PermalockParam
        {
            public uint bank;
            public uint startAddr;
            public uint range;
            /// <summary>
            /// 255 words cover at most 255 * 16 = 4080 lock bits.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public ushort[] wMask;
        }

        public struct PermalockResp
        {
            /// <summary>
            /// The bank field is private, so callers can't read it, but it still takes its place in
            /// the marshalled layout and must stay for the fields after it to line up.
            /// </summary>
            private int bank;
            public uint from;
            public int nBlocks;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public ushort[] lockStates;
        }

        public struct PrgProgressData
        {
            public int error;
            public int curPage;
            public int totalPages;
        }

        public struct ReflectedPowerInfo
        {
            public int iPart;
            public int qPart;
            public int div;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct RegionInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string name;
            public uint regionId;
            public uint baseFrequency;
            public uint channelSpacing;
            public uint channelCount;
            public uint channelTime;
        }

        public struct RssiFilter
        {
            public sbyte min;
            public sbyte max;
        }

        public struct ScanChannelInfo
        {
            public uint freq;
            public int rssi;
            public int rawiq;
        }

        public struct SensorConfig
        {
            public bool tapEnabled;
            public int tapAction;
            public bool lightEnabled;
            public int lightAction;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SystemInfo
        {
            public uint blAddr;
            public uint appAddr;
            public uint vectorBase;
            public uint appSzWord;
            public uint appCRCWord;
            public uint szFlash;
            public uint szSram;
            public uint stackTop;
            public uint nvSetAddr;
            public uint szNvSettings;
            public uint mainStackUsage;
            public uint szUsedSram;
            public uint szTagBuffer;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TAM_PARAM
        {
            [MarshalAs(UnmanagedType.Bool)]
            public bool tam2;
            [MarshalAs(UnmanagedType.Bool)]
            public bool decrypt;
            public uint keyNum;
            public uint mpi;
            public uint protMode;
            public uint offset;
            public uint blockCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] key;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TAM_RESP
        {
            [MarshalAs(UnmanagedType.Bool)]
            public bool response;
            [MarshalAs(UnmanagedType.Bool)]
            public bool ok;
            public uint C_TAM;
            public uint TRnd32;
            public uint szBlocks;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] challenge;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] firstBlock;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] blockData;
        }

        public struct TagData
        {
            public ushort timestamp;
            public sbyte rssi;
            public sbyte scaledRssi;
            public uint freq;
            public ushort pc;
            public byte channel;
            public byte antennaId;
            /// <summary>
            /// epcLen says how many of the 62 bytes in epc are valid; the bytes after that are not
            /// part of the EPC.
            /// </summary>
            public byte epcLen;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 62)]
            public byte[] epc;
        }

        public struct TagDataEx
        {
            public ushort timestamp;
            public sbyte rssi;
            public sbyte scaledRssi;
            public uint freq;
            public ushort pc;
            public byte channel;
            public byte antennaId;
            public byte epcLen;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] epc;
            /// <summary>
            /// dataLen gives the number of valid bytes in irData, up to the 64-byte array size.
            /// </summary>
            public byte dataLen;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] irData;
            public ushort xpc_w1;
            public ushort xpc_w2;
        }

        public struct TagTrackingConfig
        {
            public uint flags;
            public uint events;
            public int rssiDeltaFilter;
            public float positionDeltaFilter;
            public int scanUntilNewTagsCount;
            public int visibilityTimeout;
            public byte selectBank;
            public uint selectAddress;
            public ushort selectMaskBitLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 62)]
            public byte[] selectMask;
            public uint inAntennaMask;
            public uint outAntennaMask;
            public int complexFilterCnt;
            /// <summary>
            /// These pointers refer to native copies of the complex filter data, so they must
            /// remain valid for as long as the module reads them.
            /// </summary>
            public IntPtr ptrToExFilter;
            public IntPtr ptrToExFilterParams;
            public InventoryExParams complexFilterParams;
            /// <summary>
            /// This managed array has no fixed native size; it is not marshalled in line like the
            /// ByValArray fields.
            /// </summary>
            public InventoryExFilter[] complexFilters;
        }

        public struct TagTrackingEventData
        {
            public int readSource;
            public int changedCount;
            public int changedEventMask;
            public bool stopped;
        }

        public struct TagTrackingScanEventData
        {
            public int readSource;
            public bool started;
        }

        public struct TagTrackingTag
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] epc;
            public byte epcLen;
            public int changedEvents;
            public ulong lastUpdateTime;
            public ulong lastSeenTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public sbyte[] rssi;
            public int maxScaledRssi;
            public int maxRssi;
            public int maxRssiAnt;
            public byte visible;
            public float X;
            public float Y;
            public int prevSector;
            public int sector;
            public int firstTTIOReadSource;
            public int secondTTIOReadSource;
            public int directionTTIO;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public int[] scaledRssi;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public uint[] seenCnt;
        }

        /// <summary>
        /// This is the same layout as TagTrackingTag without the trailing per-antenna scaledRssi
        /// and seenCnt arrays, so it is a smaller native record. Keep the fields they share in the
        /// same order in both structs.
        /// </summary>
        public struct TagTrackingTag_v1
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] epc;
            public byte epcLen;
            public int changedEvents;
            public ulong lastUpdateTime;
            public ulong lastSeenTime;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public sbyte[] rssi;
            public int maxScaledRssi;
            public int maxRssi;
            public int maxRssiAnt;
            public byte visible;
            public float X;
            public float Y;
            public int prevSector;
            public int sector;
            public int firstTTIOReadSource;
            public int secondTTIOReadSource;
            public int directionTTIO;
        }

        public struct TraceTagData
        {
            public int rssi;
            public int scaledRssi;
            public int antennaID;
            public int epcLen;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 62)]
            public byte[] epc;
        }

        public struct TriggerReadData
        {
            public bool sensor;
            public int source;
            public int antennaID;
            public int rssi;
            public int scaledRssi;
            public int epcLen;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 62)]
            public byte[] epc;
        }

        public struct TuneEventData
        {
            public byte cap1;
            public byte cap2;
            public int reflPower_dBm;
            public byte antenna;
            public uint freqKhz;
        }
    }
}
