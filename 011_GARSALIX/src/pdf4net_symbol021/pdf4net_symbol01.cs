using System;
using System.Collections;
using System.Collections.Generic;

namespace pdf4net_symbol021
{
    /// <summary>The licence list read from the licences resource: one AbsoluteSerialNumber per line.</summary>
    internal class pdf4net_symbol01 : IEnumerable
    {
        private readonly List<pdf4net_symbol051> licenses = new List<pdf4net_symbol051>();

        /// <summary>The key the licences of the list are checked with.</summary>
        internal pdf4net_symbol031 boi;

        /// <summary>Reads the licences from the text of the resource.</summary>
        internal void pdf4net_symbol03(string text)
        {
            foreach (string line in text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string number = line.Trim();
                if (number.Length > 0)
                    licenses.Add(new pdf4net_symbol051(number));
            }
        }

        public IEnumerator GetEnumerator()
        {
            return licenses.GetEnumerator();
        }
    }
}
