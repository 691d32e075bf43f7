/*
 * Tests the NurApi wrapper against a simulated field that is reset through NurApiDll.ClearField
 * and filled through PlaceTag. Each test starts with two tags at rssi -50 and -60 and picks one by
 * EPC with Select. The tests then check inventory, trace, passwords, locks, kill, block write and
 * erase, permalock and Gen2v2 commands. Failures are checked through the error code or message
 * carried by NurApiException.
 */
using System;
using NurApiDotNet;
using Xunit;

// The simulated field and the add-in's statics are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class NurApiTests
    {
        /// <summary>
        /// The complement ~Password serves throughout as a wrong password.
        /// </summary>
        const uint Password = 0x11223344;
        static readonly byte[] Epc = { 0x30, 0x08, 0x33, 0xB2, 0xDD, 0xD9, 0x01, 0x40 };

        readonly NurApi api = new NurApi();

        /// <summary>
        /// The field is shared by every test, so it is cleared and refilled for each one.
        /// </summary>
        public NurApiTests()
        {
            NurApiDll.ClearField();
            NurApiDll.PlaceTag(Epc, -50);
            NurApiDll.PlaceTag(new byte[] { 0xE2, 0x00, 0x00, 0x01 }, -60);
        }

        /// <summary>
        /// Tag storage is cleared first so that FetchTags returns only the selected tag. Exactly
        /// one tag must match. A prefix of the EPC is enough: later tests select by the first four
        /// or six bytes.
        /// </summary>
        NurApi.Tag Select(byte[] epc)
        {
            api.ClearTags();
            Assert.Equal(1, api.InventorySelectByEPC(2, 1, 0, false, epc).numTagsFound);
            return api.FetchTags(true)[0];
        }

        /// <summary>
        /// Fails the test if no NurApiException is thrown.
        /// </summary>
        static int Error(Action action)
        {
            return Assert.Throws<NurApiException>(action).error;
        }

        [Fact]
        public void SelectByEpcFetchesThatTagWithItsSignal()
        {
            NurApi.Tag tag = Select(Epc);

            Assert.Same(api, tag.hApi);
            Assert.Equal(Epc, tag.epc);
            Assert.Equal(-50, tag.rssi);
            // FetchTags(false) reports rssi 0, unlike FetchTags(true) in Select.
            Assert.Equal(0, api.FetchTags(false)[0].rssi);
            Assert.Equal(1, api.InventorySelectByEPC(2, 1, 0, true, Epc).numTagsFound);
        }

        [Fact]
        public void InventoryRefreshesTheSignalOfExactlyOneMatchingTag()
        {
            NurApi.Tag tag = Select(Epc);
            tag.rssi = 0;
            tag.Inventory();
            Assert.Equal(-50, tag.rssi);

            // A second tag with the same EPC makes two tags match, and Inventory refuses; an empty
            // field gives the same message.
            NurApiDll.PlaceTag(Epc, -70);
            Assert.Equal("Tag not available", Assert.Throws<NurApiException>(() => tag.Inventory()).Message);
            NurApiDll.ClearField();
            Assert.Equal("Tag not available", Assert.Throws<NurApiException>(() => tag.Inventory()).Message);
        }

        [Fact]
        public void TraceTagAnswersWithTheTagsSignal()
        {
            NurApi.TraceTagData trace = Select(Epc).TraceTag(0);

            Assert.Equal(-50, trace.rssi);
            Assert.Equal(Epc.Length, trace.epcLen);
        }

        [Fact]
        public void PasswordsAreSetAndReadBackOnlyWithTheAccessPassword()
        {
            NurApi.Tag tag = Select(Epc);
            tag.SetAccessPassword(0, false, Password);
            // Once the access password is set, it is passed as the first argument; the kill
            // password is set to ~Password.
            tag.SetKillPassword(Password, true, ~Password);

            Assert.Equal(Password, tag.GetAccessPassword(Password, true));
            Assert.Equal(~Password, tag.GetKillPassword(Password, true));
            Assert.Equal(NurApiErrors.NUR_ERROR_G2_ACCESS, Error(() => tag.GetKillPassword(~Password, true)));
        }

        [Fact]
        public void LockedMemoryIsWrittenOnlyAsTheLockAllows()
        {
            NurApi.Tag tag = Select(Epc);
            tag.OpenStateLock(1, 3);
            Assert.Equal(NurApiErrors.NUR_ERROR_G2_TAG_MEM_LOCKED, Error(() => tag.BlockErase(3, 0, 1)));

            // After this lock call, a write to bank 2 without the access password is refused,
            // while the same write with it succeeds.
            tag.OpenStateLockRaw(0x08, 0x08);
            tag.SetAccessPassword(0, false, Password);
            Assert.Equal(NurApiErrors.NUR_ERROR_G2_TAG_MEM_LOCKED, Error(() => tag.BlockWrite(2, 0, new byte[2], 1)));
            tag.BlockWrite(Password, 2, 0, new byte[2], 1);

            // After SetLock, writes to bank 1 are refused, and SetLock with a wrong password fails
            // with an access error.
            tag.SetLock(Password, 4, 2);
            Assert.Equal(NurApiErrors.NUR_ERROR_G2_TAG_MEM_LOCKED, Error(() => tag.BlockWrite(1, 2, new byte[2], 1)));
            Assert.Equal(NurApiErrors.NUR_ERROR_G2_ACCESS, Error(() => tag.SetLock(~Password, 4, 0)));
        }

        [Fact]
        public void KilledTagLeavesTheField()
        {
            NurApi.Tag tag = Select(Epc);
            tag.SetKillPassword(0, false, Password);
            tag.KillTag(Password);

            Assert.Equal(NurApiErrors.NUR_ERROR_NO_TAG, Error(() => tag.TraceTag(0)));
        }

        [Fact]
        public void BlockWriteAndEraseChangeTheEpcBank()
        {
            // The EPC starts at word 2 of bank 1, so each word written replaces two EPC bytes.
            // Writing AB CD at word 2 gives AB CD 33 B2..., and 12 34 at word 3 gives AB CD 12 34.
            // Erasing words 2 and 3 then zeroes them, leaving 00 00 00 00 DD D9.
            Select(Epc).BlockWrite(1, 2, new byte[] { 0xAB, 0xCD }, 1);
            NurApi.Tag written = Select(new byte[] { 0xAB, 0xCD, 0x33, 0xB2 });
            written.SetAccessPassword(0, false, Password);
            written.BlockWrite(Password, 1, 3, new byte[] { 0x12, 0x34 }, 1);
            Select(new byte[] { 0xAB, 0xCD, 0x12, 0x34 }).BlockErase(1, 2, 1);
            Select(new byte[] { 0, 0, 0x12, 0x34 }).BlockErase(Password, 1, 3, 1);
            NurApi.Tag erased = Select(new byte[] { 0, 0, 0, 0, 0xDD, 0xD9 });

            // Word 32 of bank 3 lies past the user memory, so the erase overruns.
            Assert.Equal(NurApiErrors.NUR_ERROR_G2_TAG_MEM_OVERRUN, Error(() => erased.BlockErase(3, 32, 1)));
        }

        [Fact]
        public void BlockPermalockedUserMemoryReadsBackAndStaysUnwritable()
        {
            NurApi.Tag tag = Select(Epc);
            // With this mask, ReadPermalock of two blocks returns it and 0. Word 0 of bank 3 stays
            // writable, while word 1 is refused.
            tag.BlockPermalock(0, true, 3, 0, 1, new ushort[] { 0x4000 });

            Assert.Equal(new ushort[] { 0x4000, 0 }, tag.ReadPermalock(0, true, 3, 0, 2));
            tag.BlockWrite(3, 0, new byte[2], 1);
            Assert.Equal(NurApiErrors.NUR_ERROR_G2_TAG_MEM_LOCKED, Error(() => tag.BlockWrite(3, 1, new byte[2], 1)));
        }

        [Fact]
        public void Gen2v2AuthenticateReplyIsReadBackAndUntraceableHidesTheEpc()
        {
            NurApi.Tag tag = Select(Epc);
            NurApi.AuthenticateResp reply = tag.Gen2v2Authenticate(new NurApi.AuthenticateParam { msgBitLength = 24, message = new byte[] { 1, 2, 3 } });
            // Reading 12 bits from bit 8 of the 24-bit reply yields reply byte 1 plus the high
            // nibble of byte 2. A 9-bit read from bit 16 needs 25 bits and overruns.
            NurApi.V2ReadBufferResp buffer = tag.Gen2v2ReadBuffer(false, 0, 8, 12);

            Assert.Equal(24, reply.bitLength);
            Assert.Equal(new[] { reply.reply[1], (byte)(reply.reply[2] & 0xF0) }, buffer.buffer);
            Assert.Equal(NurApiErrors.NUR_ERROR_G2_TAG_MEM_OVERRUN, Error(() => tag.Gen2v2ReadBuffer(false, 0, 16, 9)));

            // With the EPC hidden, the tag no longer answers to its EPC, so Inventory fails.
            tag.Gen2v2Untraceable(0, new NurApi.UntraceableParam { hideEPC = true, epcWordLen = 1 });
            Assert.Equal("Tag not available", Assert.Throws<NurApiException>(() => tag.Inventory()).Message);
        }

        [Fact]
        public void CloneHasItsOwnEpc()
        {
            NurApi.Tag tag = Select(Epc);
            // The EPC array is copied, so changing the copy leaves the original intact, while the
            // api handle is shared.
            NurApi.Tag copy = (NurApi.Tag)tag.Clone();
            copy.epc[0] = 0;

            Assert.Equal(Epc, tag.epc);
            Assert.Same(tag.hApi, copy.hApi);
            Assert.Equal(tag.rssi, copy.rssi);
        }

        [Fact]
        public void ErrorTextsNameTheCode()
        {
            Assert.Equal("No tag(s) found", NurApiErrors.ErrorCodeToString(0x20));
            // Unknown codes are reported with their decimal value (0x2000 is 8192). The
            // message-only constructor uses error 0x10.
            Assert.Equal("Unknown NUR API error code 8192.", NurApiErrors.ErrorCodeToString(0x2000));
            Assert.Equal(0x10, new NurApiException("failed").error);
            Assert.Equal("NUR API error 36: G2 access error", new NurApiException(0x24).Message);
            Assert.Equal("Read; NUR API error 32: No tag(s) found", new NurApiException("Read", 0x20).Message);
        }
    }
}
