/*
 * Holds the integer result codes that the reader module and its driver report, and a stateless
 * switch that turns any code into a fixed English sentence. Callers compare a returned int against
 * these constants and, when it is not zero, may pass it to ErrorCodeToString for display; nothing
 * is cached or shared, so calls can come in any order. NurApiException, in the same namespace,
 * stores NUR_ERROR_GENERAL when built from a message alone, but it builds its text from
 * NurApiDll.NurApiGetErrorMessage rather than from this lookup.
 */
namespace NurApiDotNet
{
    using System;

    /// <summary>
    /// Error codes returned by the reader module and its driver, with a lookup that turns any code
    /// into a message text.
    /// </summary>
    public static class NurApiErrors
    {
        /// <summary>
        /// NUR_SUCCESS and NUR_NO_ERROR share the value 0, so either name can be used to test a
        /// result.
        /// </summary>
        public const int NUR_SUCCESS = 0;
        /// <summary>
        /// C# case labels must be distinct constants, so ErrorCodeToString can list only one of
        /// NUR_SUCCESS and NUR_NO_ERROR; adding a case for this name beside the NUR_SUCCESS case
        /// would not compile, and code 0 is matched by that one label whichever name the caller
        /// used.
        /// </summary>
        public const int NUR_NO_ERROR = 0;
        /// <summary>
        /// Values 1 through 14 run without gaps, and each of them has its own case in the lookup,
        /// so none of them reaches the unknown-code message.
        /// </summary>
        public const int NUR_ERROR_INVALID_COMMAND = 1;
        public const int NUR_ERROR_INVALID_LENGTH = 2;
        public const int NUR_ERROR_PARAMETER_OUT_OF_RANGE = 3;
        public const int NUR_ERROR_RECEIVE_TIMEOUT = 4;
        public const int NUR_ERROR_INVALID_PARAMETER = 5;
        public const int NUR_ERROR_PROGRAM_FAILED = 6;
        public const int NUR_ERROR_PARAMETER_MISMATCH = 7;
        public const int NUR_ERROR_HW_MISMATCH = 8;
        /// <summary>
        /// This value still has a case in the lookup, which returns the text "RESERVED1" instead of
        /// the unknown-code message.
        /// </summary>
        public const int NUR_ERROR_RESERVED1 = 9;
        public const int NUR_ERROR_PAGE_PROGRAM = 10;
        public const int NUR_ERROR_CRC_CHECK = 11;
        public const int NUR_ERROR_CRC_MISMATCH = 12;
        public const int NUR_ERROR_NOT_READY = 13;
        public const int NUR_ERROR_APP_NOT_PRESENT = 14;
        /// <summary>
        /// Codes are grouped by range: values below 0x10 are module command and programming errors,
        /// 0x10 to 0x60 are general, tag and air interface errors, and 0x1000 upward are
        /// driver-side errors.
        /// </summary>
        public const int NUR_ERROR_GENERAL = 0x10;
        /// <summary>
        /// Codes in this range are sparse: values such as 0x25 to 0x2F or 0x32 to 0x3F have no
        /// constant and no case, so 0x25 yields "Unknown NUR API error code 37." from the lookup.
        /// </summary>
        public const int NUR_ERROR_NO_TAG = 0x20;
        public const int NUR_ERROR_RESP_AIR = 0x21;
        public const int NUR_ERROR_G2_SELECT = 0x22;
        public const int NUR_ERROR_MISSING_SELDATA = 0x23;
        public const int NUR_ERROR_G2_ACCESS = 0x24;
        public const int NUR_ERROR_G2_READ = 0x30;
        public const int NUR_ERROR_G2_RD_PART = 0x31;
        public const int NUR_ERROR_G2_WRITE = 0x40;
        public const int NUR_ERROR_G2_WR_PART = 0x41;
        public const int NUR_ERROR_G2_TAG_RESP = 0x42;
        public const int NUR_ERROR_G2_SPECIAL = 0x50;
        public const int NUR_ERROR_READER_HW = 0x60;
        /// <summary>
        /// The nineteen values from 0x1000 to 0x1012 follow one another without gaps, and each has
        /// a case in the lookup.
        /// </summary>
        public const int NUR_ERROR_INVALID_HANDLE = 0x1000;
        public const int NUR_ERROR_TRANSPORT = 0x1001;
        public const int NUR_ERROR_TR_NOT_CONNECTED = 0x1002;
        public const int NUR_ERROR_TR_TIMEOUT = 0x1003;
        public const int NUR_ERROR_BUFFER_TOO_SMALL = 0x1004;
        public const int NUR_ERROR_NOT_SUPPORTED = 0x1005;
        public const int NUR_ERROR_NO_PAYLOAD = 0x1006;
        public const int NUR_ERROR_INVALID_PACKET = 0x1007;
        public const int NUR_ERROR_PACKET_TOO_LONG = 0x1008;
        public const int NUR_ERROR_PACKET_CS_ERROR = 0x1009;
        public const int NUR_ERROR_NOT_WORD_BOUNDARY = 0x100a;
        public const int NUR_ERROR_FILE_NOT_FOUND = 0x100b;
        public const int NUR_ERROR_FILE_INVALID = 0x100c;
        public const int NUR_ERROR_MCU_ARCH = 0x100d;
        /// <summary>
        /// These four codes, 0x100e to 0x1011, describe tag replies but sit in the 0x1000 block, so
        /// a range test on the value alone would class them with the other codes in that block.
        /// </summary>
        public const int NUR_ERROR_G2_TAG_MEM_OVERRUN = 0x100e;
        public const int NUR_ERROR_G2_TAG_MEM_LOCKED = 0x100f;
        public const int NUR_ERROR_G2_TAG_INSUF_POWER = 0x1010;
        public const int NUR_ERROR_G2_TAG_NON_SPECIFIC = 0x1011;
        public const int NUR_ERROR_TR_SUSPENDED = 0x1012;
        /// <summary>
        /// No case in ErrorCodeToString covers this code, so it maps to the unknown-code message.
        /// </summary>
        public const int NUR_ERROR_SERVER = 0x1013;

        /// <summary>
        /// Maps a code to a fixed English description; any value without a case, negative values
        /// included, gets a generic message instead of an exception.
        /// </summary>
        public static string ErrorCodeToString(int errorCode)
        {
            // Each case returns at once, so no case falls through to the next; a value that
            // matches no label skips the whole block and reaches the final return.
            switch (errorCode)
            {
                // Code 0 returns a text too, so a caller can pass any result here, success
                // included, without testing it first.
                case NUR_SUCCESS:
                    return "Call succeeded";

                case NUR_ERROR_INVALID_COMMAND:
                    return "Invalid command sent to module";

                case NUR_ERROR_INVALID_LENGTH:
                    return "Invalid packet length sent to module";

                case NUR_ERROR_PARAMETER_OUT_OF_RANGE:
                    return "Command parametr(s) out of range";

                case NUR_ERROR_RECEIVE_TIMEOUT:
                    return "Data receive timeout";

                case NUR_ERROR_INVALID_PARAMETER:
                    return "Invalid command parameter(s); Invalid function parameter(s)";

                case NUR_ERROR_PROGRAM_FAILED:
                    return "Programming failure";

                case NUR_ERROR_PARAMETER_MISMATCH:
                    return "Parameter mismatch";

                case NUR_ERROR_HW_MISMATCH:
                    return "HW mismatch";

                case NUR_ERROR_RESERVED1:
                    return "RESERVED1";

                case NUR_ERROR_PAGE_PROGRAM:
                    return "Page programming failure";

                case NUR_ERROR_CRC_CHECK:
                    return "Memory check failed";

                case NUR_ERROR_CRC_MISMATCH:
                    return "CRC mismatch in parameter";

                case NUR_ERROR_NOT_READY:
                    return "Device not ready or region that is being programmed is not unlocked";

                case NUR_ERROR_APP_NOT_PRESENT:
                    return "Module application not present";

                // NurApiException stores this code when it is built from a message alone, so
                // passing such an exception's error field here yields this generic text.
                case NUR_ERROR_GENERAL:
                    return "Generic, non-interpreted / unexpected error";

                case NUR_ERROR_NO_TAG:
                    return "No tag(s) found";

                case NUR_ERROR_RESP_AIR:
                    return "Air error";

                case NUR_ERROR_G2_SELECT:
                    return "G2 select error";

                case NUR_ERROR_MISSING_SELDATA:
                    return "G2 select data missing";

                case NUR_ERROR_G2_ACCESS:
                    return "G2 access error";

                case NUR_ERROR_G2_READ:
                    return "G2 Read error, unspecified";

                case NUR_ERROR_G2_RD_PART:
                    // A partial read or write (0x31, 0x41) has a code apart from the unspecified
                    // failure (0x30, 0x40), so a caller testing for exact equality with
                    // NUR_ERROR_G2_READ or NUR_ERROR_G2_WRITE will not match the partial result.
                    return "G2 Partially successful read";

                case NUR_ERROR_G2_WRITE:
                    return "G2 Write error, unspecified";

                case NUR_ERROR_G2_WR_PART:
                    return "G2 Partially successful write";

                case NUR_ERROR_G2_TAG_RESP:
                    return "G2 Tag read responded w/ error";

                // Only the code itself is mapped here; any debug data sent with this error is not
                // part of the returned text.
                case NUR_ERROR_G2_SPECIAL:
                    return "Special error; Some additional debug data is returned with this error";

                case NUR_ERROR_READER_HW:
                    return "HW error";

                // 0x1000 is 4096 in decimal, so a NurApiException built from this code starts its
                // message with "NUR API error 4096", since that class prints the code in decimal.
                case NUR_ERROR_INVALID_HANDLE:
                    return "Invalid handle passed to function";

                case NUR_ERROR_TRANSPORT:
                    return "Transport error";

                case NUR_ERROR_TR_NOT_CONNECTED:
                    return "Transport not connected";

                case NUR_ERROR_TR_TIMEOUT:
                    return "Transport timeout";

                case NUR_ERROR_BUFFER_TOO_SMALL:
                    return "Buffer too small";

                case NUR_ERROR_NOT_SUPPORTED:
                    return "Functionality not supported";

                case NUR_ERROR_NO_PAYLOAD:
                    return "Packet contains no payload";

                case NUR_ERROR_INVALID_PACKET:
                    return "Packet is invalid";

                case NUR_ERROR_PACKET_TOO_LONG:
                    return "Packet too long";

                case NUR_ERROR_PACKET_CS_ERROR:
                    return "Packet Checksum failure";

                case NUR_ERROR_NOT_WORD_BOUNDARY:
                    return "Data not in WORD boundary";

                case NUR_ERROR_FILE_NOT_FOUND:
                    return "File not found";

                case NUR_ERROR_FILE_INVALID:
                    return "File format is invalid";

                case NUR_ERROR_MCU_ARCH:
                    return "MCU architecture mismatch";

                case NUR_ERROR_G2_TAG_MEM_OVERRUN:
                    return "The specified memory location does not exists or the EPC length field is not supported by the tag";

                case NUR_ERROR_G2_TAG_MEM_LOCKED:
                    return "The specified memory location is locked and/or permalocked and is either not writeable or not readable";

                case NUR_ERROR_G2_TAG_INSUF_POWER:
                    return "The tag has insufficient power to perform the memory-write operation";

                case NUR_ERROR_G2_TAG_NON_SPECIFIC:
                    return "The tag does not support error-specific codes";

                case NUR_ERROR_TR_SUSPENDED:
                    // This is the last mapped case; 0x1013, the value of NUR_ERROR_SERVER, matches
                    // no label and gives "Unknown NUR API error code 4115." from the final return.
                    return "Transport suspended error";
            }
            // For example, 0x2000 gives "Unknown NUR API error code 8192.", since the code is
            // printed in decimal.
            return "Unknown NUR API error code " + errorCode + ".";
        }
    }
}
