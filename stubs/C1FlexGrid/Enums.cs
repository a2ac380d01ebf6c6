// Stand-in for ComponentOne C1.Win.C1FlexGrid (enums, event arguments, tree settings),
// written from the callers in this repository (RUNTIME and DBtoTextFile); only the members they use.
using System;

namespace C1.Win.C1FlexGrid
{
    public enum TextAlignEnum
    {
        LeftTop, LeftCenter, LeftBottom,
        CenterTop, CenterCenter, CenterBottom,
        RightTop, RightCenter, RightBottom,
        GeneralTop, GeneralCenter, GeneralBottom
    }

    // border of a cell style
    public enum BorderStyleEnum { None, Flat }

    public enum AllowDraggingEnum { None, Columns }

    public enum AllowSortingEnum { None, SingleColumn }

    public enum AutoSearchEnum { None, FromTop, FromCursor }

    [Flags]
    public enum EditFlags { None = 0 }

    // what Enter does after the KeyDown handlers let it through
    public enum KeyActionEnum { None, MoveDown, MoveAcross }

    public enum SelectionModeEnum { Default, Cell, Row, ListBox }

    [Flags]
    public enum ClearFlags { Content = 1, Style = 2, UserData = 4, All = 7 }

    [Flags]
    public enum SortFlags { None = 0, Ascending = 1, Descending = 2 }

    public enum AggregateEnum { None }

    public delegate void RowColEventHandler(object sender, RowColEventArgs e);

    public class RowColEventArgs : EventArgs
    {
        private int _row, _col;
        private bool _cancel;

        public RowColEventArgs(int row, int col)
        {
            _row = row;
            _col = col;
        }

        public int Row { get { return _row; } }
        public int Col { get { return _col; } }
        public bool Cancel { get { return _cancel; } set { _cancel = value; } }
    }

    // outline tree: the column where group captions are shown
    public class GridTree
    {
        private int _column = -1;
        private C1FlexGrid _grid;

        internal GridTree(C1FlexGrid grid) { _grid = grid; }

        public int Column
        {
            get { return _column; }
            set { _column = value; _grid.Invalidate(); }
        }
    }
}

namespace C1.Win.C1FlexGrid.Util.BaseControls
{
    // border of the whole control
    public enum BorderStyleEnum { None, FixedSingle, Fixed3D, Light3D }
}
