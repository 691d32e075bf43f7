/*
 * The order of calls carries state from one step to the next. The access password set midway is
 * what the later secured calls send, and the kill password must be set before KillTag.
 * Authenticate must run before ReadBuffer has anything to read. The two try blocks show calls that
 * are expected to fail with NurApiException.
 */
using System;
using System.Linq;
using NurApiDotNet;

namespace NurApiExample
{
    /// <summary>
    /// Places the tags whose EPCs (hex) are given on the command line in the simulated field, then
    /// runs the Tag operations on the first of them.
    /// </summary>
    class Program
    {
        const uint Password = 0x12345678;

        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: NurApiExample EPC [EPC...]");
                return;
            }
            // Each later tag is 5 dBm weaker: -45, -50, -55 and so on, so the first scales to
            // (-45+90)*100/60 = 75%.
            for (int i = 0; i < args.Length; i++)
                NurApiDll.PlaceTag(Hex(args[i]), (sbyte)(-45 - 5 * i));

            NurApi api = new NurApi();
            api.ClearTags();
            // The select compares the given bytes with the EPC from bit 32 of the EPC bank, so a
            // tag whose EPC merely starts with them matches too.
            NurApi.InventoryResponse resp = api.InventorySelectByEPC(2, 1, 0, false, Hex(args[0]));
            Console.WriteLine("Select by EPC: " + resp.numTagsFound + " found, " + resp.numTagsMem + " in memory");
            // Tag memory was just cleared and the first argument's tag was placed first, so index
            // 0 is that tag.
            NurApi.Tag tag = api.FetchTags(true)[0];
            Console.WriteLine("Fetched " + ToHex(tag.epc) + ": RSSI " + tag.rssi + " dBm (" + tag.scaledRssi + "%), " + tag.frequency + " kHz");

            tag.Inventory();
            Console.WriteLine("Inventory: RSSI " + tag.rssi + " dBm");
            NurApi.TraceTagData trace = tag.TraceTag(0);
            // trace.epc is longer than the EPC, so only its first epcLen bytes are shown.
            Console.WriteLine("Trace: EPC " + ToHex(trace.epc.Take(trace.epcLen).ToArray()) + ", RSSI " + trace.rssi + " dBm");

            // Mask 4 is the EPC memory and action 2 makes it writable only when secured. With the
            // access password still 0 the tag counts as secured, so no password is needed.
            tag.OpenStateLock(4, 2);
            // Raw mask 0x30 covers the EPC memory's two lock bits, and action 0 makes it writable
            // again.
            tag.OpenStateLockRaw(0x30, 0);
            Console.WriteLine("EPC memory locked and opened again in the open state");
            // Bank 3 is user memory: up to 4 EPC bytes fill words 0-1.
            tag.BlockWrite(3, 0, tag.epc.Take(4).ToArray(), 2);
            tag.BlockErase(3, 1, 1);
            Console.WriteLine("User memory: 2 words written, word 1 erased");

            // Current password 0, not secured. From here on the tag is secured only with Password.
            tag.SetAccessPassword(0, false, Password);
            Console.WriteLine("Access password: " + tag.GetAccessPassword(Password, true).ToString("X8"));
            // The kill password is the complement of Password, which is nonzero as KillTag needs.
            tag.SetKillPassword(Password, true, ~Password);
            Console.WriteLine("Kill password: " + tag.GetKillPassword(Password, true).ToString("X8"));
            // User memory goes to state 10, writable only when secured, so the unsecured write
            // below fails as locked.
            tag.SetLock(Password, 1, 2);
            try
            {
                tag.BlockWrite(3, 0, new byte[2], 1);
            }
            catch (NurApiException ex)
            {
                Console.WriteLine("Write to locked user memory without password: " + ex.Message);
            }
            // With Password the tag is secured, which state 10 allows.
            tag.BlockWrite(Password, 3, 0, new byte[2], 1);
            tag.BlockErase(Password, 3, 2, 2);
            Console.WriteLine("User memory written and erased with the password");

            // Range 1 at address 0 covers blocks 0-15. 0xC000 sets the top two bits, permalocking
            // blocks 0 and 1, so the read returns C000.
            tag.BlockPermalock(Password, true, 3, 0, 1, new ushort[] { 0xC000 });
            Console.WriteLine("Permalock of user blocks 0-15: " + tag.ReadPermalock(Password, true, 3, 0, 1)[0].ToString("X4"));

            // The message is the whole EPC at 8 bits a byte; the reply is that message XORed with
            // the tag's TID.
            NurApi.AuthenticateParam auth = new NurApi.AuthenticateParam { msgBitLength = (uint)tag.epc.Length * 8, message = tag.epc };
            NurApi.AuthenticateResp reply = tag.Gen2v2Authenticate(auth);
            Console.WriteLine("Authenticate: " + reply.bitLength + " bits " + ToHex(reply.reply));
            // Bits 8-23 are bytes 1-2 of the reply, so the EPC must be at least 3 bytes long or
            // this fails as an overrun.
            NurApi.V2ReadBufferResp buffer = tag.Gen2v2ReadBuffer(true, Password, 8, 16);
            Console.WriteLine("ReadBuffer bits 8-23: " + ToHex(buffer.buffer));
            tag.Gen2v2Untraceable(Password, new NurApi.UntraceableParam { setU = true, hideUser = true });
            Console.WriteLine("Untraceable: U set, user memory hidden");

            // After the kill the tag is gone from the field, so the trace below throws.
            tag.KillTag(~Password);
            Console.WriteLine("Killed " + ToHex(tag.epc));
            try
            {
                tag.TraceTag(0);
            }
            catch (NurApiException ex)
            {
                Console.WriteLine("Trace after kill: " + ex.Message);
            }
        }

        static byte[] Hex(string hex)
        {
            // Two hex digits make a byte; an odd last digit is dropped.
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        static string ToHex(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", "");
        }
    }
}
