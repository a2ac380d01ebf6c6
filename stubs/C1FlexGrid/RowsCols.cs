// Stand-in for ComponentOne C1.Win.C1FlexGrid rows and columns (RowCol, Row, Column, RowCollection,
// ColumnCollection), written from the callers in this repository.
// A row keeps its cells by column, so moving or adding columns keeps every value with its column.
// Row 0 of the fixed rows holds the column captions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace C1.Win.C1FlexGrid
{
    public abstract class RowCol
    {
        internal C1FlexGrid Grid;
        internal int _index;
        private bool _visible = true, _allowEditing = true;
        private Type _dataType = typeof(object);
        private string _format = "";

        public int Index { get { return _index; } }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; Changed(); }
        }

        public bool AllowEditing
        {
            get { return _allowEditing; }
            set { _allowEditing = value; }
        }

        public virtual Type DataType
        {
            get { return _dataType; }
            set { _dataType = value == null ? typeof(object) : value; Changed(); }
        }

        public string Format
        {
            get { return _format; }
            set { _format = value == null ? "" : value; Changed(); }
        }

        internal void Changed()
        {
            if (Grid != null) Grid.LayoutChanged();
        }
    }

    public class Column : RowCol
    {
        private string _name = "", _caption = "", _comboList = "";
        private IDictionary _dataMap;
        private TextAlignEnum? _textAlign;
        internal int _width = -1;

        public string Name
        {
            get { return _name; }
            set { _name = value == null ? "" : value; }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value == null ? "" : value; Changed(); }
        }

        // "a|b|c|" gives a drop-down list; a leading "|" lets the user type other values too
        public string ComboList
        {
            get { return _comboList; }
            set { _comboList = value == null ? "" : value; }
        }

        // shows the map's values for the cell's keys, and edits with a list of them
        public IDictionary DataMap
        {
            get { return _dataMap; }
            set { _dataMap = value; Changed(); }
        }

        public TextAlignEnum TextAlign
        {
            get
            {
                if (_textAlign.HasValue) return _textAlign.Value;
                return Grid == null ? TextAlignEnum.GeneralCenter : Grid.Styles.Normal.TextAlign;
            }
            set { _textAlign = value; Changed(); }
        }

        internal bool TextAlignSet { get { return _textAlign.HasValue; } }

        public int Width
        {
            get { return _width < 0 && Grid != null ? Grid.DefaultColWidth : _width; }
            set { _width = value; Changed(); }
        }
    }

    public class Row : RowCol
    {
        private Dictionary<Column, object> _data = new Dictionary<Column, object>();
        internal DataRow BoundRow;
        internal bool _selected;
        internal int NodeLevel = -1;

        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; Changed(); }
        }

        public object this[int col]
        {
            get { return GetData(Grid.Cols[col]); }
            set { SetData(Grid.Cols[col], value); }
        }

        public object this[string columnName]
        {
            get { return GetData(FindColumn(columnName)); }
            set { SetData(FindColumn(columnName), value); }
        }

        private Column FindColumn(string columnName)
        {
            Column column = Grid.Cols[columnName];
            if (column == null) throw new ArgumentException("Column not found: " + columnName);
            return column;
        }

        internal object GetData(Column column)
        {
            if (_index == 0 && Grid.Rows.Fixed > 0) return column.Caption;
            object value;
            return _data.TryGetValue(column, out value) ? value : null;
        }

        internal void SetData(Column column, object value)
        {
            if (_index == 0 && Grid.Rows.Fixed > 0)
            {
                column.Caption = value == null ? "" : value.ToString();
                return;
            }
            value = C1FlexGrid.ConvertValue(value, column.DataType);
            _data[column] = value;
            if (BoundRow != null && BoundRow.Table.Columns.Contains(column.Name))
                BoundRow[column.Name] = value == null ? DBNull.Value : value;
            Changed();
        }

        // a value as it comes, without conversion or write-back (DataSource, group rows)
        internal void Load(Column column, object value)
        {
            _data[column] = value;
        }

        internal void ClearData(Column column)
        {
            if (_index >= Grid.Rows.Fixed) SetData(column, null);
        }
    }

    public class RowCollection : IEnumerable
    {
        private List<Row> _rows = new List<Row>();
        private C1FlexGrid _grid;
        private int _fixed = 1;

        internal RowCollection(C1FlexGrid grid) { _grid = grid; }

        public int Count
        {
            get { return _rows.Count; }
            set
            {
                if (value < 0) value = 0;
                while (_rows.Count > value) _rows.RemoveAt(_rows.Count - 1);
                while (_rows.Count < value) _rows.Add(NewRow());
                Renumber();
            }
        }

        public int Fixed
        {
            get { return _fixed; }
            set
            {
                _fixed = value;
                if (Count < value) Count = value;
                _grid.LayoutChanged();
            }
        }

        public Row this[int index] { get { return _rows[index]; } }

        public Row Add()
        {
            Row row = NewRow();
            _rows.Add(row);
            Renumber();
            return row;
        }

        public Row Insert(int index)
        {
            Row row = NewRow();
            _rows.Insert(index, row);
            Renumber();
            return row;
        }

        // the rows the user has selected
        public RowCollection Selected
        {
            get
            {
                RowCollection selected = new RowCollection(_grid);
                foreach (Row row in _rows)
                    if (row._selected && row.Index >= _fixed) selected._rows.Add(row);
                return selected;
            }
        }

        public IEnumerator GetEnumerator() { return _rows.GetEnumerator(); }

        internal void RemoveAt(int index)
        {
            _rows.RemoveAt(index);
            Renumber();
        }

        internal List<Row> List { get { return _rows; } }

        private Row NewRow()
        {
            Row row = new Row();
            row.Grid = _grid;
            return row;
        }

        internal void Renumber()
        {
            for (int i = 0; i < _rows.Count; i++) _rows[i]._index = i;
            _grid.LayoutChanged();
        }
    }

    public class ColumnCollection : IEnumerable
    {
        private List<Column> _cols = new List<Column>();
        private C1FlexGrid _grid;
        private int _fixed = 1;

        internal ColumnCollection(C1FlexGrid grid) { _grid = grid; }

        public int Count
        {
            get { return _cols.Count; }
            set
            {
                if (value < 0) value = 0;
                while (_cols.Count > value) _cols.RemoveAt(_cols.Count - 1);
                while (_cols.Count < value)
                {
                    Column column = new Column();
                    column.Grid = _grid;
                    _cols.Add(column);
                }
                Renumber();
            }
        }

        public int Fixed
        {
            get { return _fixed; }
            set
            {
                _fixed = value;
                if (Count < value) Count = value;
                _grid.LayoutChanged();
            }
        }

        public Column this[int index] { get { return _cols[index]; } }

        // the column with that name, or null
        public Column this[string name]
        {
            get
            {
                foreach (Column column in _cols)
                    if (column.Name == name) return column;
                foreach (Column column in _cols)
                    if (string.Compare(column.Name, name, true) == 0) return column;
                return null;
            }
        }

        public bool Contains(string name) { return this[name] != null; }

        public void Move(int indexOld, int indexNew)
        {
            Column column = _cols[indexOld];
            _cols.RemoveAt(indexOld);
            _cols.Insert(indexNew, column);
            Renumber();
        }

        public IEnumerator GetEnumerator() { return _cols.GetEnumerator(); }

        private void Renumber()
        {
            for (int i = 0; i < _cols.Count; i++) _cols[i]._index = i;
            _grid.LayoutChanged();
        }
    }
}
