using System;

namespace NurApiDotNet
{
    public partial class NurApi
    {
        public partial class Tag : ICloneable
        {
            /// <summary>
            /// The API object that found this tag; every operation of the tag goes through it.
            /// </summary>
            public NurApi hApi;
            public byte[] epc;
            public sbyte rssi;
            public sbyte scaledRssi;
            public ushort timestamp;
            public uint frequency;
            public byte antennaId;

            /// <summary>
            /// The copy gets its own EPC array, so changing one tag's EPC bytes leaves the other as
            /// it was.
            /// </summary>
            public object Clone()
            {
                Tag copy = (Tag)MemberwiseClone();
                copy.epc = (byte[])epc.Clone();
                return copy;
            }
        }
    }
}
