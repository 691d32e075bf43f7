// Stand-in for the native reader driver and the UHF reader module behind it, compiled into the
// library in place of the driver: no device or native code is needed. It simulates one field of
// Gen2 tags. Each NurApiXxx function answers as the driver does, with a result code from
// NurApiErrors; PlaceTag and ClearField are the stand-in's own calls that put tags into the field
// and empty it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NurApiDotNet
{
    public static class NurApiDll
    {
        private const uint FrequencyKhz = 866300;

        /// <summary>
        /// Memory banks as bytes: 0 reserved (kill password in words 0-1, access password in words
        /// 2-3), 1 EPC (CRC, PC, then the EPC from bit 32), 2 TID, 3 user. The lock state takes two
        /// bits a memory, user memory at bit 0, then TID, EPC, access and kill password: 00
        /// writable, 01 permanently writable, 10 writable in the secured state only, 11 never
        /// writable. Password memories follow the same state for reading.
        /// </summary>
        private class SimTag
        {
            public byte[][] banks;
            public int lockBits;
            public bool[] permalocked;
            public sbyte rssi;
            public bool secured;
            public NurApi.UntraceableParam untraceable;
            public byte[] buffer = new byte[0];
            public int bufferBits;
        }

        private static readonly List<SimTag> field = new List<SimTag>();
        private static readonly Dictionary<IntPtr, List<NurApi.TagData>> tagMemory = new Dictionary<IntPtr, List<NurApi.TagData>>();
        private static int serial;

        /// <summary>
        /// Puts a tag with zero passwords, open memory, a TID of its own and 32 words of user
        /// memory into the field.
        /// </summary>
        public static void PlaceTag(byte[] epc, sbyte rssi)
        {
            byte[] epcBank = new byte[4 + epc.Length];
            epcBank[2] = (byte)(epc.Length / 2 << 3);
            Array.Copy(epc, 0, epcBank, 4, epc.Length);
            byte[] tid = { 0xE2, 0x00, 0x34, 0x12, 0, 0, 0, 0, 0, 0, 0, 0 };
            Array.Copy(Bytes((uint)++serial), 0, tid, 8, 4);
            field.Add(new SimTag { banks = new[] { new byte[8], epcBank, tid, new byte[64] }, permalocked = new bool[32], rssi = rssi });
        }

        public static void ClearField()
        {
            field.Clear();
        }

        internal static IntPtr NurApiCreate()
        {
            IntPtr hApi = new IntPtr(tagMemory.Count + 1);
            tagMemory.Add(hApi, new List<NurApi.TagData>());
            return hApi;
        }

        internal static string NurApiGetErrorMessage(int error)
        {
            return NurApiErrors.ErrorCodeToString(error);
        }

        internal static int NurApiClearTags(IntPtr hApi)
        {
            List<NurApi.TagData> memory;
            if (!tagMemory.TryGetValue(hApi, out memory))
                return NurApiErrors.NUR_ERROR_INVALID_HANDLE;
            memory.Clear();
            return NurApiErrors.NUR_SUCCESS;
        }

        /// <summary>
        /// Finding no tag is no error: the counts are then zero.
        /// </summary>
        internal static int NurApiInventorySelectByEPC(IntPtr hApi, int rounds, int Q, int session, bool invertSelect, byte[] epc, out NurApi.InventoryResponse resp)
        {
            resp = new NurApi.InventoryResponse { roundsDone = rounds, Q = Q };
            List<NurApi.TagData> memory;
            if (!tagMemory.TryGetValue(hApi, out memory))
                return NurApiErrors.NUR_ERROR_INVALID_HANDLE;
            foreach (SimTag tag in field)
            {
                if (Matches(tag, 1, 32, epc, epc.Length * 8) == invertSelect)
                    continue;
                resp.numTagsFound++;
                byte[] tagEpc = Epc(tag);
                NurApi.TagData data = new NurApi.TagData
                {
                    timestamp = (ushort)Environment.TickCount,
                    rssi = tag.rssi,
                    scaledRssi = (sbyte)Scaled(tag.rssi),
                    freq = FrequencyKhz,
                    pc = (ushort)(tag.banks[1][2] << 8 | tag.banks[1][3]),
                    epcLen = (byte)tagEpc.Length,
                    epc = new byte[62]
                };
                Array.Copy(tagEpc, data.epc, tagEpc.Length);
                memory.Add(data);
            }
            resp.numTagsMem = memory.Count;
            return NurApiErrors.NUR_SUCCESS;
        }

        internal static int NurApiFetchTags(IntPtr hApi, bool includeMeta, out NurApi.TagData[] tags)
        {
            tags = null;
            List<NurApi.TagData> memory;
            if (!tagMemory.TryGetValue(hApi, out memory))
                return NurApiErrors.NUR_ERROR_INVALID_HANDLE;
            tags = memory.Select(t => includeMeta ? t : new NurApi.TagData { epcLen = t.epcLen, epc = t.epc }).ToArray();
            return NurApiErrors.NUR_SUCCESS;
        }

        internal static int NurApiTraceTagByEPC(IntPtr hApi, byte[] epc, int flags, out NurApi.TraceTagData data)
        {
            data = new NurApi.TraceTagData();
            SimTag tag = FindByEpc(epc);
            if (tag == null)
                return NurApiErrors.NUR_ERROR_NO_TAG;
            data.rssi = tag.rssi;
            data.scaledRssi = Scaled(tag.rssi);
            byte[] tagEpc = Epc(tag);
            data.epcLen = tagEpc.Length;
            data.epc = new byte[62];
            Array.Copy(tagEpc, data.epc, tagEpc.Length);
            return NurApiErrors.NUR_SUCCESS;
        }

        internal static int NurApiSetAccessPasswordByEPC(IntPtr hApi, uint passwd, bool secured, byte[] epc, uint newPasswd)
        {
            return SetPassword(passwd, secured, epc, 2, newPasswd);
        }

        internal static int NurApiGetAccessPasswordByEPC(IntPtr hApi, uint passwd, bool secured, byte[] epc, out uint password)
        {
            return GetPassword(passwd, secured, epc, 2, out password);
        }

        internal static int NurApiSetKillPasswordByEPC(IntPtr hApi, uint passwd, bool secured, byte[] epc, uint newPasswd)
        {
            return SetPassword(passwd, secured, epc, 0, newPasswd);
        }

        internal static int NurApiGetKillPasswordByEPC(IntPtr hApi, uint passwd, bool secured, byte[] epc, out uint password)
        {
            return GetPassword(passwd, secured, epc, 0, out password);
        }

        /// <summary>
        /// memoryMask has a bit a memory, user memory at bit 0, then TID, EPC, access and kill
        /// password; action is the two-bit lock state that each of them takes.
        /// </summary>
        internal static int NurApiSetLockByEPC(IntPtr hApi, uint passwd, byte[] epc, uint memoryMask, uint action)
        {
            SimTag tag;
            int error = OpenByEpc(epc, passwd, true, out tag);
            return error != NurApiErrors.NUR_SUCCESS ? error : Lock(tag, RawLock(memoryMask, 3), RawLock(memoryMask, action));
        }

        internal static int NurApiOpenStateLockByEPC(IntPtr hApi, byte[] epc, uint memoryMask, uint action)
        {
            return NurApiOpenStateLockRaw(hApi, 1, 32, epc, epc.Length * 8, RawLock(memoryMask, 3), RawLock(memoryMask, action));
        }

        /// <summary>
        /// The tag is selected by the mask bits at sAddress of sBank; lockMask and lockAction hold
        /// the two lock bits of each memory in the order of SimTag's lock state.
        /// </summary>
        internal static int NurApiOpenStateLockRaw(IntPtr hApi, byte sBank, uint sAddress, byte[] sMask, int sMaskBitLength, uint lockMask, uint lockAction)
        {
            SimTag tag;
            int error = Open(sBank, sAddress, sMask, sMaskBitLength, 0, false, out tag);
            return error != NurApiErrors.NUR_SUCCESS ? error : Lock(tag, lockMask, lockAction);
        }

        /// <summary>
        /// As in Gen2, a tag whose kill password is 0 can't be killed.
        /// </summary>
        internal static int NurApiKillTagByEPC(IntPtr hApi, uint passwd, byte[] epc)
        {
            SimTag tag = FindByEpc(epc);
            if (tag == null)
                return NurApiErrors.NUR_ERROR_NO_TAG;
            uint kill = Word32(tag.banks[0], 0);
            if (kill == 0 || passwd != kill)
                return NurApiErrors.NUR_ERROR_G2_ACCESS;
            field.Remove(tag);
            return NurApiErrors.NUR_SUCCESS;
        }

        internal static int NurApiEraseTagByEPC(IntPtr hApi, uint passwd, bool secured, byte[] epc, byte erBank, uint erAddress, byte erWords)
        {
            return NurApiBlockWriteByEPC(hApi, passwd, secured, epc, erBank, erAddress, new byte[erWords * 2], erWords);
        }

        /// <summary>
        /// The data are written whole; the block size only tells how a module would split them.
        /// </summary>
        internal static int NurApiBlockWriteByEPC(IntPtr hApi, uint passwd, bool secured, byte[] epc, byte bank, uint wrAddress, byte[] wrData, byte blSize)
        {
            SimTag tag;
            int error = OpenByEpc(epc, passwd, secured, out tag);
            return error != NurApiErrors.NUR_SUCCESS ? error : Write(tag, bank, wrAddress, wrData);
        }

        /// <summary>
        /// A block is one word of user memory; addr and range count units of 16 blocks, one mask
        /// word each, the first block in the top bit.
        /// </summary>
        internal static int NurApiReadPermalockByEPC(IntPtr hApi, uint password, bool secured, byte[] epc, uint bank, uint addr, uint range, out ushort[] lockStates)
        {
            lockStates = new ushort[range];
            SimTag tag;
            int error = OpenBlocks(password, secured, epc, bank, addr, range, out tag);
            for (int i = 0; error == NurApiErrors.NUR_SUCCESS && i < range * 16; i++)
                if (tag.permalocked[addr * 16 + i])
                    lockStates[i / 16] |= (ushort)(0x8000 >> (i % 16));
            return error;
        }

        internal static int NurApiBlockPermalockByEPC(IntPtr hApi, uint password, bool secured, byte[] epc, uint bank, uint addr, uint range, ushort[] lockMask)
        {
            SimTag tag;
            int error = OpenBlocks(password, secured, epc, bank, addr, range, out tag);
            if (error == NurApiErrors.NUR_SUCCESS && !tag.secured)
                error = NurApiErrors.NUR_ERROR_G2_ACCESS;
            for (int i = 0; error == NurApiErrors.NUR_SUCCESS && i < range * 16; i++)
                if ((lockMask[i / 16] & (0x8000 >> (i % 16))) != 0)
                    tag.permalocked[addr * 16 + i] = true;
            return error;
        }

        /// <summary>
        /// Needs the access password; the settings stay on the tag, and with hideEPC the tag no
        /// longer answers by its EPC and shows only its first epcWordLen words.
        /// </summary>
        internal static int NurApiGen2v2UntraceableByEPC(IntPtr hApi, uint password, byte[] epc, NurApi.UntraceableParam utrParam)
        {
            SimTag tag;
            int error = OpenByEpc(epc, password, true, out tag);
            if (error == NurApiErrors.NUR_SUCCESS)
                tag.untraceable = utrParam;
            return error;
        }

        /// <summary>
        /// The reply is the message XORed with the tag's TID; it is also kept in the tag's buffer.
        /// </summary>
        internal static int NurApiGen2v2AuthenticateByEPC(IntPtr hApi, byte[] epc, NurApi.AuthenticateParam authParam, out NurApi.AuthenticateResp resp)
        {
            resp = new NurApi.AuthenticateResp();
            SimTag tag = FindByEpc(epc);
            if (tag == null)
                return NurApiErrors.NUR_ERROR_NO_TAG;
            int bytes = (int)(authParam.msgBitLength + 7) / 8;
            if (authParam.message == null || bytes > authParam.message.Length)
                return NurApiErrors.NUR_ERROR_INVALID_PARAMETER;
            tag.buffer = new byte[bytes];
            for (int i = 0; i < bytes; i++)
                tag.buffer[i] = (byte)(authParam.message[i] ^ tag.banks[2][i % tag.banks[2].Length]);
            tag.bufferBits = (int)authParam.msgBitLength;
            resp.bitLength = tag.bufferBits;
            resp.reply = (byte[])tag.buffer.Clone();
            return NurApiErrors.NUR_SUCCESS;
        }

        internal static int NurApiGen2v2ReadBufferByEPC(IntPtr hApi, bool secured, uint password, byte[] epc, ushort bitAddress, ushort bitCount, out NurApi.V2ReadBufferResp resp)
        {
            resp = new NurApi.V2ReadBufferResp { bitLength = bitCount, buffer = new byte[(bitCount + 7) / 8] };
            SimTag tag;
            int error = OpenByEpc(epc, password, secured, out tag);
            if (error == NurApiErrors.NUR_SUCCESS && bitAddress + bitCount > tag.bufferBits)
                error = NurApiErrors.NUR_ERROR_G2_TAG_MEM_OVERRUN;
            for (int i = 0; error == NurApiErrors.NUR_SUCCESS && i < bitCount; i++)
                resp.buffer[i / 8] |= (byte)(Bit(tag.buffer, bitAddress + i) << (7 - i % 8));
            return error;
        }

        /// <summary>
        /// The signal on a scale of 0 to 100, from -90 dBm to -30 dBm.
        /// </summary>
        private static int Scaled(sbyte rssi)
        {
            return Math.Max(0, Math.Min(100, (rssi + 90) * 100 / 60));
        }

        private static int Bit(byte[] data, long index)
        {
            return data[index / 8] >> (int)(7 - index % 8) & 1;
        }

        private static byte[] Bytes(uint value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static uint Word32(byte[] data, int offset)
        {
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }

        private static byte[] Epc(SimTag tag)
        {
            int length = tag.untraceable.hideEPC ? (int)tag.untraceable.epcWordLen * 2 : tag.banks[1].Length - 4;
            return tag.banks[1].Skip(4).Take(length).ToArray();
        }

        private static bool Matches(SimTag tag, int bank, uint bitAddress, byte[] mask, int bitLength)
        {
            if (bank >= tag.banks.Length || bank == 1 && tag.untraceable.hideEPC || bitAddress + bitLength > tag.banks[bank].Length * 8)
                return false;
            for (int i = 0; i < bitLength; i++)
                if (Bit(tag.banks[bank], bitAddress + i) != Bit(mask, i))
                    return false;
            return true;
        }

        private static SimTag Find(int bank, uint bitAddress, byte[] mask, int bitLength)
        {
            return field.FirstOrDefault(t => Matches(t, bank, bitAddress, mask, bitLength));
        }

        /// <summary>
        /// The select of every ...ByEPC call: the whole EPC, from bit 32 of the EPC bank.
        /// </summary>
        private static SimTag FindByEpc(byte[] epc)
        {
            return Find(1, 32, epc, epc.Length * 8);
        }

        private static int OpenByEpc(byte[] epc, uint passwd, bool secured, out SimTag tag)
        {
            return Open(1, 32, epc, epc.Length * 8, passwd, secured, out tag);
        }

        /// <summary>
        /// Selects the tag and, when secured, checks the access password. As in Gen2, a tag whose
        /// access password is 0 is in the secured state without one.
        /// </summary>
        private static int Open(int bank, uint bitAddress, byte[] mask, int bitLength, uint passwd, bool secured, out SimTag tag)
        {
            tag = Find(bank, bitAddress, mask, bitLength);
            if (tag == null)
                return NurApiErrors.NUR_ERROR_NO_TAG;
            uint access = Word32(tag.banks[0], 4);
            if (secured && passwd != access)
                return NurApiErrors.NUR_ERROR_G2_ACCESS;
            tag.secured = secured || access == 0;
            return NurApiErrors.NUR_SUCCESS;
        }

        private static int OpenBlocks(uint password, bool secured, byte[] epc, uint bank, uint addr, uint range, out SimTag tag)
        {
            int error = OpenByEpc(epc, password, secured, out tag);
            if (error == NurApiErrors.NUR_SUCCESS && (bank != 3 || (addr + range) * 16 > tag.permalocked.Length))
                error = NurApiErrors.NUR_ERROR_G2_TAG_MEM_OVERRUN;
            return error;
        }

        /// <summary>
        /// Which of the five lockable memories a word of a bank belongs to.
        /// </summary>
        private static int Memory(int bank, uint word)
        {
            return bank == 0 ? (word < 2 ? 4 : 3) : 3 - bank;
        }

        private static bool Writable(SimTag tag, int memory)
        {
            int state = tag.lockBits >> (2 * memory) & 3;
            return state < 2 || state == 2 && tag.secured;
        }

        private static int Write(SimTag tag, int bank, uint address, byte[] data)
        {
            if (bank >= tag.banks.Length || address * 2 + data.Length > tag.banks[bank].Length)
                return NurApiErrors.NUR_ERROR_G2_TAG_MEM_OVERRUN;
            for (uint word = address; word * 2 < address * 2 + data.Length; word++)
                if (!Writable(tag, Memory(bank, word)) || bank == 3 && tag.permalocked[word])
                    return NurApiErrors.NUR_ERROR_G2_TAG_MEM_LOCKED;
            Array.Copy(data, 0, tag.banks[bank], address * 2, data.Length);
            return NurApiErrors.NUR_SUCCESS;
        }

        private static int SetPassword(uint passwd, bool secured, byte[] epc, uint word, uint newPasswd)
        {
            SimTag tag;
            int error = OpenByEpc(epc, passwd, secured, out tag);
            return error != NurApiErrors.NUR_SUCCESS ? error : Write(tag, 0, word, Bytes(newPasswd));
        }

        private static int GetPassword(uint passwd, bool secured, byte[] epc, uint word, out uint password)
        {
            password = 0;
            SimTag tag;
            int error = OpenByEpc(epc, passwd, secured, out tag);
            if (error == NurApiErrors.NUR_SUCCESS && !Writable(tag, Memory(0, word)))
                error = NurApiErrors.NUR_ERROR_G2_TAG_MEM_LOCKED;
            if (error == NurApiErrors.NUR_SUCCESS)
                password = Word32(tag.banks[0], (int)word * 2);
            return error;
        }

        private static uint RawLock(uint memoryMask, uint action)
        {
            uint raw = 0;
            for (int memory = 0; memory < 5; memory++)
                if ((memoryMask >> memory & 1) != 0)
                    raw |= (action & 3) << (2 * memory);
            return raw;
        }

        /// <summary>
        /// Locking needs the secured state, and a permanent state (01 or 11) can't be changed.
        /// </summary>
        private static int Lock(SimTag tag, uint lockMask, uint lockAction)
        {
            if (!tag.secured)
                return NurApiErrors.NUR_ERROR_G2_ACCESS;
            int bits = (int)(tag.lockBits & ~lockMask | lockAction & lockMask);
            for (int memory = 0; memory < 5; memory++)
                if ((tag.lockBits >> (2 * memory) & 1) != 0 && (bits >> (2 * memory) & 3) != (tag.lockBits >> (2 * memory) & 3))
                    return NurApiErrors.NUR_ERROR_G2_TAG_MEM_LOCKED;
            tag.lockBits = bits;
            return NurApiErrors.NUR_SUCCESS;
        }
    }
}
