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
        public const int NUR_NO_ERROR = 0;
        public const int NUR_ERROR_INVALID_COMMAND = 1;
        public const int NUR_ERROR_INVALID_LENGTH = 2;
        public const int NUR_ERROR_PARAMETER_OUT_OF_RANGE = 3;
        public const int NUR_ERROR_RECEIVE_TIMEOUT = 4;
        public const int NUR_ERROR_INVALID_PARAMETER = 5;
        public const int NUR_ERROR_PROGRAM_FAILED = 6;
        public const int NUR_ERROR_PARAMETER_MISMATCH = 7;
        public const int NUR_ERROR_HW_MISMATCH = 8;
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
            // Cases use literal numbers instead of the constants above, so a renumbered constant
            // must be changed here as well.
            switch (errorCode)
            {
                case 0:
                    return "Call succeeded";

                case 1:
                    return "Invalid command sent to module";

                case 2:
                    return "Invalid packet length sent to module";

                case 3:
                    return "Command parametr(s) out of range";

                case 4:
                    return "Data receive timeout";

                case 5:
                    return "Invalid command parameter(s); Invalid function parameter(s)";

                case 6:
                    return "Programming failure";

                case 7:
                    return "Parameter mismatch";

                case 8:
                    return "HW mismatch";

                case 9:
                    return "RESERVED1";

                case 10:
                    return "Page programming failure";

                case 11:
                    return "Memory check failed";

                case 12:
                    return "CRC mismatch in parameter";

                case 13:
                    return "Device not ready or region that is being programmed is not unlocked";

                case 14:
                    return "Module application not present";

                case 0x10:
                    return "Generic, non-interpreted / unexpected error";

                case 0x20:
                    return "No tag(s) found";

                case 0x21:
                    return "Air error";

                case 0x22:
                    return "G2 select error";

                case 0x23:
                    return "G2 select data missing";

                case 0x24:
                    return "G2 access error";

                case 0x30:
                    return "G2 Read error, unspecified";

                case 0x31:
                    return "G2 Partially successful read";

                case 0x40:
                    return "G2 Write error, unspecified";

                case 0x41:
                    return "G2 Partially successful write";

                case 0x42:
                    return "G2 Tag read responded w/ error";

                // Only the code itself is mapped here; any debug data sent with this error is not
                // part of the returned text.
                case 0x50:
                    return "Special error; Some additional debug data is returned with this error";

                case 0x60:
                    return "HW error";

                case 0x1000:
                    return "Invalid handle passed to function";

                case 0x1001:
                    return "Transport error";

                case 0x1002:
                    return "Transport not connected";

                case 0x1003:
                    return "Transport timeout";

                case 0x1004:
                    return "Buffer too small";

                case 0x1005:
                    return "Functionality not supported";

                case 0x1006:
                    return "Packet contains no payload";

                case 0x1007:
                    return "Packet is invalid";

                case 0x1008:
                    return "Packet too long";

                case 0x1009:
                    return "Packet Checksum failure";

                case 0x100a:
                    return "Data not in WORD boundary";

                case 0x100b:
                    return "File not found";

                case 0x100c:
                    return "File format is invalid";

                case 0x100d:
                    return "MCU architecture mismatch";

                case 0x100e:
                    return "The specified memory location does not exists or the EPC length field is not supported by the tag";

                case 0x100f:
                    return "The specified memory location is locked and/or permalocked and is either not writeable or not readable";

                case 0x1010:
                    return "The tag has insufficient power to perform the memory-write operation";

                case 0x1011:
                    return "The tag does not support error-specific codes";

                case 0x1012:
                    return "Transport suspended error";
            }
            // For example, 0x2000 gives "Unknown NUR API error code 8192.", since the code is
            // printed in decimal.
            return ("Unknown NUR API error code " + errorCode + ".");
        }
    }
}
