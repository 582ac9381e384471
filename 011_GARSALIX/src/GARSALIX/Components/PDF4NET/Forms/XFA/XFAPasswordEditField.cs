/*
 * A text field that also carries a password character, '*' unless it is set through the internal
 * _PasswordChar setter; value handling comes from XFATextEditField.
 */
namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    public class XFAPasswordEditField: XFATextEditField
    {
        private char passwordChar;

        internal XFAPasswordEditField()
        {
            this.passwordChar = '*';
            this.valueType = XFAContentType.Text;
        }

        public char PasswordChar
        {
            get
            {
                return this.passwordChar;
            }
        }

        internal char _PasswordChar
        {
            set
            {
                this.passwordChar = value;
            }
        }
    }
}
