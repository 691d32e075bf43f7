/*
 * Wraps the driver's tag calls on one handle. Each method passes the handle and its arguments to
 * the matching NurApiDll function, and Check turns any code other than NUR_SUCCESS into a
 * NurApiException, so out values come back only on success. InventorySelectByEPC adds the tags it
 * finds to the handle's tag memory. FetchTags reads that memory back as Tag objects tied to this
 * API object, and ClearTags empties it. Most other calls select a tag in the field by its EPC anew
 * each time.
 */
using System;

namespace NurApiDotNet
{
    public partial class NurApi
    {
        private readonly IntPtr hNurApi;

        /// <summary>
        /// Opens a handle on the module; every call of this object is made on that handle.
        /// </summary>
        public NurApi()
        {
            hNurApi = NurApiDll.NurApiCreate();
        }

        private static void Check(int error)
        {
            if (error != NurApiErrors.NUR_SUCCESS)
                throw new NurApiException(error);
        }

        public void ClearTags()
        {
            Check(NurApiDll.NurApiClearTags(hNurApi));
        }

        public InventoryResponse InventorySelectByEPC(int rounds, int Q, int session, bool invertSelect, byte[] epc)
        {
            InventoryResponse resp;
            // numTagsMem counts every tag in the handle's memory, including ones left from earlier
            // inventories that ClearTags didn't empty, so it can exceed numTagsFound.
            Check(NurApiDll.NurApiInventorySelectByEPC(hNurApi, rounds, Q, session, invertSelect, epc, out resp));
            return resp;
        }

        /// <summary>
        /// Without meta only the EPC of each tag is filled; with it the signal fields are too.
        /// </summary>
        public Tag[] FetchTags(bool includeMeta)
        {
            TagData[] data;
            Check(NurApiDll.NurApiFetchTags(hNurApi, includeMeta, out data));
            Tag[] tags = new Tag[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                byte[] epc = new byte[data[i].epcLen];
                Array.Copy(data[i].epc, epc, epc.Length);
                tags[i] = new Tag
                {
                    hApi = this,
                    epc = epc,
                    rssi = data[i].rssi,
                    scaledRssi = data[i].scaledRssi,
                    timestamp = data[i].timestamp,
                    frequency = data[i].freq,
                    antennaId = data[i].antennaId
                };
            }
            return tags;
        }

        public TraceTagData TraceTagByEPC(byte[] epc, int flags)
        {
            TraceTagData data;
            // Take only epcLen bytes of the returned epc array. A tag no longer in the field, such
            // as a killed one, gives NUR_ERROR_NO_TAG and so an exception.
            Check(NurApiDll.NurApiTraceTagByEPC(hNurApi, epc, flags, out data));
            return data;
        }

        public void SetAccessPasswordByEPC(uint passwd, bool secured, byte[] epc, uint newPasswd)
        {
            // passwd is checked only when secured is true, and a tag whose access password is 0
            // counts as secured without it. The new password goes to words 2-3 of reserved memory.
            Check(NurApiDll.NurApiSetAccessPasswordByEPC(hNurApi, passwd, secured, epc, newPasswd));
        }

        public uint GetAccessPasswordByEPC(uint passwd, bool secured, byte[] epc)
        {
            uint password;
            // Fails as locked when the access-password memory is in state 11, or in state 10 while
            // the tag isn't secured.
            Check(NurApiDll.NurApiGetAccessPasswordByEPC(hNurApi, passwd, secured, epc, out password));
            return password;
        }

        public void SetKillPasswordByEPC(uint passwd, bool secured, byte[] epc, uint newPasswd)
        {
            // The kill password lives in reserved words 0-1; while it is 0, KillTagByEPC refuses
            // the tag.
            Check(NurApiDll.NurApiSetKillPasswordByEPC(hNurApi, passwd, secured, epc, newPasswd));
        }

        public uint GetKillPasswordByEPC(uint passwd, bool secured, byte[] epc)
        {
            uint password;
            Check(NurApiDll.NurApiGetKillPasswordByEPC(hNurApi, passwd, secured, epc, out password));
            return password;
        }

        public void SetLockByEPC(uint passwd, byte[] epc, uint memoryMask, uint action)
        {
            // Always opens the tag secured with passwd. Each memory whose bit is set in memoryMask
            // takes the two-bit action, e.g. mask 1 with action 2 puts user memory in state 10. A
            // memory already in a permanent state can't change.
            Check(NurApiDll.NurApiSetLockByEPC(hNurApi, passwd, epc, memoryMask, action));
        }

        public void OpenStateLockByEPC(byte[] epc, uint memoryMask, uint action)
        {
            // No password is sent, so this succeeds only while the tag's access password is 0 and
            // it therefore counts as secured.
            Check(NurApiDll.NurApiOpenStateLockByEPC(hNurApi, epc, memoryMask, action));
        }

        public void OpenStateLockRaw(byte sBank, uint sAddress, byte[] sMask, int sMaskBitLength, uint lockMask, uint lockAction)
        {
            Check(NurApiDll.NurApiOpenStateLockRaw(hNurApi, sBank, sAddress, sMask, sMaskBitLength, lockMask, lockAction));
        }

        public void KillTagByEPC(uint passwd, byte[] epc)
        {
            // Fails with a G2 access error if passwd differs from the kill password or that
            // password is 0; on success the tag leaves the field.
            Check(NurApiDll.NurApiKillTagByEPC(hNurApi, passwd, epc));
        }

        public void EraseTagByEPC(uint passwd, bool secured, byte[] epc, byte erBank, uint erAddress, byte erWords)
        {
            // Writes erWords zero words from word erAddress, through the same checks as
            // BlockWriteByEPC.
            Check(NurApiDll.NurApiEraseTagByEPC(hNurApi, passwd, secured, epc, erBank, erAddress, erWords));
        }

        public void BlockWriteByEPC(uint passwd, bool secured, byte[] epc, byte bank, uint wrAddress, byte[] wrData, byte blSize)
        {
            // wrAddress counts 16-bit words and wrData bytes, so 4 bytes at word 0 fill words 0-1.
            // A locked or permalocked word fails the whole write before any byte changes.
            Check(NurApiDll.NurApiBlockWriteByEPC(hNurApi, passwd, secured, epc, bank, wrAddress, wrData, blSize));
        }

        public ushort[] ReadPermalockByEPC(uint password, bool secured, byte[] epc, uint bank, uint addr, uint range)
        {
            ushort[] lockStates;
            // Returns range words, one mask per 16 user-memory blocks starting at block addr*16,
            // first block in bit 15; bank must be 3.
            Check(NurApiDll.NurApiReadPermalockByEPC(hNurApi, password, secured, epc, bank, addr, range, out lockStates));
            return lockStates;
        }

        public void BlockPermalockByEPC(uint password, bool secured, byte[] epc, uint bank, uint addr, uint range, ushort[] lockMask)
        {
            // Needs the secured state. A set bit permalocks its block for good, e.g. 0xC000 at
            // addr 0 locks blocks 0 and 1.
            Check(NurApiDll.NurApiBlockPermalockByEPC(hNurApi, password, secured, epc, bank, addr, range, lockMask));
        }

        public void Gen2v2UntraceableByEPC(uint password, byte[] epc, UntraceableParam utrParam)
        {
            // With hideEPC set the tag stops matching its EPC, so later ...ByEPC calls for it fail
            // with no tag.
            Check(NurApiDll.NurApiGen2v2UntraceableByEPC(hNurApi, password, epc, utrParam));
        }

        public AuthenticateResp Gen2v2AuthenticateByEPC(byte[] epc, AuthenticateParam authParam)
        {
            AuthenticateResp resp;
            // The reply also stays in the tag's buffer, which Gen2v2ReadBufferByEPC reads; until a
            // call here that buffer is empty.
            Check(NurApiDll.NurApiGen2v2AuthenticateByEPC(hNurApi, epc, authParam, out resp));
            return resp;
        }

        public V2ReadBufferResp Gen2v2ReadBufferByEPC(bool secured, uint password, byte[] epc, ushort bitAddress, ushort bitCount)
        {
            V2ReadBufferResp resp;
            // Reading past the bits kept from the last Authenticate fails as a memory overrun:
            // bits 8-23 need a reply of at least 24 bits.
            Check(NurApiDll.NurApiGen2v2ReadBufferByEPC(hNurApi, secured, password, epc, bitAddress, bitCount, out resp));
            return resp;
        }
    }
}
