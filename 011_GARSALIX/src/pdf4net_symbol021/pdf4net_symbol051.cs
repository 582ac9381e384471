namespace pdf4net_symbol021
{
    /// <summary>One licence of the licence list: its serial number prefix and the key it is checked with.</summary>
    internal class pdf4net_symbol051
    {
        internal string AbsoluteSerialNumber;

        internal pdf4net_symbol031 pdf4net_symbol063;

        internal pdf4net_symbol051(string absoluteSerialNumber)
        {
            AbsoluteSerialNumber = absoluteSerialNumber;
        }

        internal pdf4net_symbol031 PublicKey
        {
            get { return pdf4net_symbol063; }
        }
    }
}
