namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// Flat holder of unsigned fields and one byte array. agy stays null until it is assigned.
    /// </summary>
    internal class PfmHeader
	{
        public ushort pdf4net_symbol00;

        public ulong agx;

        public byte[] agy;

        public ushort pdf4net_symbol01;

        public ushort pdf4net_symbol02;

        public ushort pdf4net_symbol03;

        public ushort pdf4net_symbol04;

        public ushort pdf4net_symbol05;

        public ushort pdf4net_symbol06;

        public ushort pdf4net_symbol07;

        public byte agz;

        public byte aha;

        public byte ahb;

        public ushort ahc;

        public byte ahd;


        public ushort pdf4net_symbol09;

        public ushort pdf4net_symbol001;

        public byte ahe;

        public ushort pdf4net_symbol011;

        public ushort pdf4net_symbol021;

        public byte ahf;

        public byte ahg;

        public byte ahh;

        public byte ahi;

        public ushort pdf4net_symbol031;

        public ulong ahj;

        public ulong ahk;

        public ulong ahl;

        public ulong ahm;

        public ushort pdf4net_symbol041;

        public ulong ahn;

        public ulong aho;

        public ulong ahp;

        public ulong ahq;

        public ulong ahr;

        public ulong ahs;

	}
}
