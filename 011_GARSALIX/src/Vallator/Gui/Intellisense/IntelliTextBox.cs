/*
 * A text box that pops up a list of suggestions when "{" is typed and fills in the chosen one. On
 * the "{" key press it raises PopulateList with the word before the caret. If the handler does not
 * cancel and supplies items, they are sorted when asked and shown in a list box placed on the form
 * just under the caret. While the list is visible, letter and digit keys build a prefix that
 * selects the first matching item, and Up/Down move the selection. Return, Tab or Space replace
 * the typed prefix with the selected item. The list box is added to the form's controls when shown
 * and removed again when hidden.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Vallator.Gui.Intellisense
{
    /// <summary>
    ///  Extended TextBox
    /// </summary>
    public class IntelliTextBox : TextBox
    {
        const string STR_OpenSquiggly  = "{";
        const string STR_CloseSquiggly = "}";

        public event EventHandler<PopulateListEventArgs> PopulateList;
        
        private ListBox listBoxAutoComplete;
        /// <summary>
        /// Characters typed since the list opened; used as the match prefix and as the span of text
        /// that SelectItem overwrites.
        /// </summary>
        private string typed = string.Empty;
        /// <summary>
        /// SelectItem only inserts an item while this is true, so a prefix that matched nothing
        /// inserts nothing.
        /// </summary>
        private bool wordMatched;

        /// <summary>
        /// One list box is created here and reused for every popup; its key and selection events
        /// hand focus back so typing stays in the text box.
        /// </summary>
        public IntelliTextBox()
        {
            this.listBoxAutoComplete = new ListBox();
            this.listBoxAutoComplete.Width = 190;
            this.listBoxAutoComplete.Visible = false;
            this.listBoxAutoComplete.KeyDown += new KeyEventHandler(listBoxAutoComplete_KeyDown);
            this.listBoxAutoComplete.DoubleClick += new EventHandler(listBoxAutoComplete_DoubleClick);
            this.listBoxAutoComplete.SelectedIndexChanged += new EventHandler(listBoxAutoComplete_SelectedIndexChanged);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // HideAutoComplete removes the list box from the form's controls, so the form
                // would not dispose it; it is disposed here instead.
                this.listBoxAutoComplete.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {

            char openingChar = STR_OpenSquiggly.ToCharArray()[0];
            char closingChar = STR_CloseSquiggly.ToCharArray()[0];

            if (e.KeyChar == openingChar ) //"{"
            {

                if (this.PopulateList != null)
                {
                    // GetLastWord runs before base.OnKeyPress, so it reads the text up to the
                    // caret as it stood when the brace was pressed.
                    PopulateListEventArgs p = new PopulateListEventArgs(GetLastWord());
                    PopulateList(this, p);

                    if (p.Cancel == false && p.HasItems == true)
                    {
                        if (p.Sorted)
                            p.Items.Sort();

                        ShowAutoComplete(p.Items.ToArray());
                    }
                }
            }
            else if (e.KeyChar == closingChar)
            {
                HideAutoComplete();
            }

            base.OnKeyPress(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {

            int curSelectionStart = this.SelectionStart;
            string previousChar = string.Empty;
            int KeyCode = e.KeyValue;

            if (curSelectionStart > 0)
            {
                // The character just left of the caret stays empty when the caret is at the start
                // of the text.
                previousChar = this.Text.Substring(curSelectionStart - 1, 1);
            }

            if (e.KeyCode == Keys.Back)
            {
                // Backspace shortens the prefix, and deleting a "{" closes the list it opened.
                if (typed.Length > 0)
                {
                    typed = typed.Substring(0, typed.Length - 1);
                }

                if (previousChar == STR_OpenSquiggly ) // "{"
                {
                    HideAutoComplete();
                }
                
            } else if (e.KeyCode == Keys.Up)
            {
                if (this.listBoxAutoComplete.Visible)
                {
                    // Moving the selection by hand counts as a match, so accepting then inserts
                    // the highlighted item.
                    this.wordMatched = true;
                    if (this.listBoxAutoComplete.SelectedIndex > 0)
                    {
                        this.listBoxAutoComplete.SelectedIndex = this.listBoxAutoComplete.SelectedIndex - 1;
                    }
                    e.Handled = true;
                }

            } else if (e.KeyCode == Keys.Down)
            {
                if (this.listBoxAutoComplete.Visible)
                {
                    this.wordMatched = true;
                    // Up and Down stop at the first and last items rather than wrapping.
                    if (this.listBoxAutoComplete.SelectedIndex < this.listBoxAutoComplete.Items.Count -1)
                    {
                        this.listBoxAutoComplete.SelectedIndex = this.listBoxAutoComplete.SelectedIndex + 1;
                    }
                    e.Handled = true;
                }

            //0-9: 48-57 A-Z: 65-90 a-z: 97-122 
            } else if ( KeyCode < 48 || 
                       (KeyCode >= 58 && KeyCode <= 64)   ||
                       (KeyCode >= 91 && KeyCode <= 96)   ||
                        KeyCode > 122 
                     )
            {

                // Any key outside the letter and digit codes closes a visible list; only Return,
                // Tab and Space insert the selection first, and HideAutoComplete runs in both
                // cases.
                if (this.listBoxAutoComplete.Visible)
                {
                    //Item Accepted
                    if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab || e.KeyCode == Keys.Space)
                    {
                        SelectItem();
                        this.typed = string.Empty;
                        this.wordMatched = false;
                        e.Handled = true;
                    }
                    //Item Discarded
                    HideAutoComplete();
                }

            } else if (this.listBoxAutoComplete.Visible)
            {
                // For A–Z keys KeyValue gives the uppercase letter whatever the Shift state, so
                // both sides are lowercased. With items "Date" and "Name", typing N selects index
                // 1; if nothing matches, wordMatched stays false and the old selection is left in
                // place.
                char x = (char)e.KeyValue;
                this.typed += x;
            
                this.wordMatched = false;
                for(int i = 0; i < this.listBoxAutoComplete.Items.Count; i++)
                {
                    if (this.listBoxAutoComplete.Items[i].ToString().ToLower().StartsWith(this.typed.ToLower()))
                    {
                        this.wordMatched = true;
                        this.listBoxAutoComplete.SelectedIndex = i;
                        break;
                    }
                }
            } else
            {
                // While no list is shown the prefix is kept empty, so a new popup starts matching
                // from scratch.
                this.typed = string.Empty;
            }
            base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A click can move the caret away from the typed prefix, so the list is closed.
            HideAutoComplete();
            base.OnMouseDown(e);
        }

        #region ListBox Events
        private void listBoxAutoComplete_KeyDown(object sender, KeyEventArgs e)
        {
            this.Focus();
        }

        private void listBoxAutoComplete_DoubleClick(object sender, EventArgs e)
        {
            if (this.listBoxAutoComplete.SelectedItems.Count == 1)
            {
                // wordMatched is forced true so the double-clicked item is inserted, then cleared
                // afterwards.
                this.wordMatched = true;
                SelectItem();
                HideAutoComplete();
                this.Focus();
                this.wordMatched = false;
            }
        }

        private void listBoxAutoComplete_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Focus();
        }

        private void textBoxTooltip_Enter(object sender, EventArgs e)
        {
            this.Focus();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Walks left from the caret until a space, a newline or the start of the text, then
        /// reverses and trims. With "Hello wor" and the caret at 9, it collects "row ", reverses it
        /// to " wor" and returns "wor". A caret at 0 or 1 returns an empty string.
        /// </summary>
        private string GetLastWord()
        {
            string word = "";

            int currentLetter = this.SelectionStart;

            if (currentLetter > 1)
            {
                string previousLetter = "";
                char letter = '\0';

                while (letter != ' ' && letter != '\n' && currentLetter > 0)
                {
                    currentLetter--;
                    previousLetter = this.Text.Substring(currentLetter, 1);
                    letter = previousLetter[0];
                    word += letter;
                }
                char[] charArray = word.ToCharArray();
                Array.Reverse(charArray);
                word = new string(charArray);

            }
            return word.Trim();
        }

        /// <summary>
        /// Replaces the typed.Length characters before the caret with the selected item and puts
        /// the caret after it. With "{Na}", the caret at 3 and typed "Na", startPos is 1, lhs is
        /// "{" and rhs is "}", giving "{Name}" with the caret at 5.
        /// </summary>
        private void SelectItem()
        {
            if (this.wordMatched)
            {
                int startPos = this.SelectionStart - this.typed.Length;
                int endSelection = this.SelectionStart;
                
                if (endSelection >= this.Text.Length)
                {
                    endSelection = this.Text.Length;
                }

                string lhs = this.Text.Substring(0, startPos);
                string selected = this.listBoxAutoComplete.SelectedItem.ToString();
                string rhs = this.Text.Substring(endSelection, this.Text.Length - endSelection);

                this.Text = lhs + selected + rhs;

                // Assigning Text resets the caret, so it is placed again explicitly.
                this.SelectionStart = lhs.Length + selected.Length;
            }
        }

        #region Auto Complete stuff
        private void ShowAutoComplete(string[] items)
        {
            this.listBoxAutoComplete.Items.Clear();
            this.listBoxAutoComplete.Items.AddRange(items);

            this.listBoxAutoComplete.Location = GetPoint();
            // BringToFront is called again once the list box is in the form's controls, so it sits
            // above its new siblings.
            this.listBoxAutoComplete.BringToFront();

            this.listBoxAutoComplete.Visible = true;

            this.FindForm().Controls.Add(this.listBoxAutoComplete);
            this.listBoxAutoComplete.BringToFront();
            this.listBoxAutoComplete.Show();

        }

        private void HideAutoComplete()
        {
            this.listBoxAutoComplete.Hide();
            this.FindForm().Controls.Remove(this.listBoxAutoComplete);
        }

        //Find it from the cursor position
        private Point GetPoint()
        {
            // Measures the text from the start to the caret in the box's font; the list is placed
            // that far across and 10 pixels below the measured height, in form coordinates.
            Graphics g = this.CreateGraphics();
            SizeF s = g.MeasureString(this.Text.Substring(0, this.SelectionStart), this.Font);
            Point pos = this.GetPositionInForm(this);
            Point p = new Point(pos.X  + (int)s.Width, pos.Y + (int)s.Height + 10);
            return p;
        }
        #endregion

        private Point GetPositionInForm(Control ctrl)
        {
            // Adds the Location of the control and of each parent up to the first Form, giving a
            // position in the form's client area.
            Point res = ctrl.Location;
            Control cur = ctrl.Parent;

            while (!(cur is Form))
            {
                Point pos = cur.Location;
                res.Offset(pos.X, cur.Location.Y);
                cur = cur.Parent;
            }

            return res;
        }

        #endregion
    }
}
