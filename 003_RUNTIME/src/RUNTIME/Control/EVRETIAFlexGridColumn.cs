/*
 * Describes one grid column for EVRETIAFlexGrid.SetColumns: caption, name, data type, format,
 * visibility, editability and an optional pipe-separated combo list. Defaults are empty strings,
 * visible, editable and typeof(object). The constructors chain so that the shorter ones fill Name
 * from Caption, and the params overloads build the combo list, which has no setter.
 */
using System;

namespace COMPONENT.CONTROLS
{
    public class EVRETIAFlexGridColumn
    {
        private string _caption = "";
        private string _name = "";
        private string _format = "";
        private string _comboList = "";
        private bool _visible = true;
        private bool _allowEditing = true;
        private Type _dataType = typeof(object);


        public EVRETIAFlexGridColumn()
            : base()
        {

        }

        /// <summary>
        /// Name copies Caption, so SetColumns and name lookups such as BuildComboList use the
        /// caption text.
        /// </summary>
        public EVRETIAFlexGridColumn(string Caption, Type DataType)
            : this()
        {
            this.DataType = DataType;
            this.Caption = Caption;
            this.Name = this.Caption;
        }

        public EVRETIAFlexGridColumn(string Caption, Type DataType, bool Visible, bool AllowEditing)
            : this(Caption, DataType)
        {
            this.Visible = Visible;
            this.AllowEditing = AllowEditing;
        }

        public EVRETIAFlexGridColumn(string Caption, Type DataType, bool Visible)
            : this(Caption, DataType, Visible, true)
        {
        }

        /// <summary>
        /// With a single string after the bool, C# picks this overload over the params combo-list
        /// one, because a normal-form match beats an expanded one. So ("Qty", typeof(int), true,
        /// "#,##0") sets Visible and Format and builds no one-item list.
        /// </summary>
        public EVRETIAFlexGridColumn(string Caption, Type DataType, bool Visible, string Format)
            : this(Caption, DataType, Visible, true)
        {
            this.Format = Format;
        }

        /// <summary>
        /// Joins the items the same way as BuildComboList: {"A","B"} gives "A|B|", or "|A|B|" when
        /// ComboListInputable is true. Visible and AllowEditing keep their defaults, since the bool
        /// here is not Visible.
        /// </summary>
        public EVRETIAFlexGridColumn(string Caption, Type DataType, bool ComboListInputable, params string[] ComboList)
            : this(Caption, DataType)
        {

            //buildComboList
            this.Caption = Caption;
            foreach (string list in ComboList)
            {
                _comboList = _comboList + list + "|";
            }
            if (ComboListInputable) _comboList = "|" + _comboList;
      

        }

        /// <summary>
        /// Lets Name differ from the caption shown in the header.
        /// </summary>
        public EVRETIAFlexGridColumn(string Caption,string Name, Type DataType)
            : this()
        {
            this.DataType = DataType;
            this.Caption = Caption;
            this.Name = Name;
        }

        public EVRETIAFlexGridColumn(string Caption, string Name, Type DataType, bool Visible, bool AllowEditing)
            : this(Caption, Name, DataType)
        {
            this.Visible = Visible;
            this.AllowEditing = AllowEditing;
        }

        public EVRETIAFlexGridColumn(string Caption, string Name, Type DataType, bool Visible)
            : this(Caption, Name, DataType, Visible, true)
        {
        }

        public EVRETIAFlexGridColumn(string Caption, string Name, Type DataType, bool Visible, string Format)
            : this(Caption,Name, DataType, Visible, true)
        {
            this.Format = Format;
        }

        public EVRETIAFlexGridColumn(string Caption,string Name, Type DataType, bool ComboListInputable, params string[] ComboList)
            : this(Caption,Name ,DataType)
        {

            //buildComboList
            this.Caption = Caption;
              foreach (string list in ComboList)
            {
                _comboList = _comboList + list + "|";
            }
            if (ComboListInputable) _comboList = "|" + _comboList;

        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public Type DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        public string Format
        {
            get { return _format; }
            set { _format = value; }
        }

        /// <summary>
        /// Read-only; only the combo-list constructors fill it, and SetColumns copies it only when
        /// it is non-empty.
        /// </summary>
        public string ComboList
        {
            get { return _comboList; }
        }

        public bool AllowEditing
        {
            get { return _allowEditing; }
            set { _allowEditing = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }

}
