// Stand-in for ComponentOne C1.Win.C1FlexGrid cell editors, written from the callers in this repository.
// The grid edits a cell with a text box (GridEditorTextBox, the name RUNTIME's Form1 looks for) or,
// when the column has a ComboList or DataMap, with a drop-down list. Enter or leaving ends the edit,
// Escape cancels it; Enter, Up and Down then go on to the grid as its own keys.
using System;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    internal class GridEditorTextBox : TextBox
    {
        private C1FlexGrid _grid;

        public GridEditorTextBox(C1FlexGrid grid)
        {
            _grid = grid;
            BorderStyle = BorderStyle.None;
            Visible = false;
            LostFocus += new EventHandler(Editor_LostFocus);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Enter: case Keys.Escape: case Keys.Up: case Keys.Down: return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled) e.Handled = _grid.EditorKey(e.KeyData);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Enter and Escape are handled on KeyDown; no beep for them
            if (e.KeyChar == '\r' || e.KeyChar == (char)27) e.Handled = true;
            base.OnKeyPress(e);
        }

        private void Editor_LostFocus(object sender, EventArgs e)
        {
            _grid.FinishEditing(true);
        }
    }

    internal class GridEditorComboBox : ComboBox
    {
        private C1FlexGrid _grid;
        private int _openIndex;

        public GridEditorComboBox(C1FlexGrid grid)
        {
            _grid = grid;
            Visible = false;
            LostFocus += new EventHandler(Editor_LostFocus);
            DropDown += new EventHandler(Editor_DropDown);
            DropDownClosed += new EventHandler(Editor_DropDownClosed);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Enter: case Keys.Escape: return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            Keys key = e.KeyCode;
            if (key == Keys.Enter || key == Keys.Escape)
            {
                if (DroppedDown) DroppedDown = false;
                e.Handled = _grid.EditorKey(e.KeyData);
            }
        }

        private void Editor_DropDown(object sender, EventArgs e)
        {
            _openIndex = SelectedIndex;
        }

        // a choice made in the open list ends the edit
        private void Editor_DropDownClosed(object sender, EventArgs e)
        {
            if (SelectedIndex != _openIndex && SelectedIndex >= 0) _grid.FinishEditing(true);
        }

        private void Editor_LostFocus(object sender, EventArgs e)
        {
            if (!DroppedDown) _grid.FinishEditing(true);
        }
    }
}
