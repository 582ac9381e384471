/*
 * Declares a two-value enum and a mutable struct holding a number, amount and text.
 */
using System.Windows.Forms;


namespace ScanToPDF
{
    enum NameTreeKind
    {
        Dests,
        Javascript
    }


    struct ValueEntry
    {
        public int Number;
        public float Amount;
        public string Text;
    }
}
