// Stand-in for ComponentOne C1.Win.C1Input.C1NumericEdit, the numeric input box, written from the callers in
// this repository (EVRETIANumericTextbox, PanelFilterNumeric, the BROWSE2 lookup); only the members they use.
// It keeps a real number in Value (converted to DataType, DBNull when empty), shows it through CustomFormat
// while it does not have the focus and the plain number while it is edited; only digits, sign and
// separators can be typed, the decimal separator only when the format shows decimals.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.C1Input
{
    public enum FormatTypeEnum { DefaultFormat, CustomFormat, UserDefined }

    public enum VerticalAlignEnum { Top, Center, Middle = Center, Bottom }

    [Flags]
    public enum DropDownControlButtonFlags { None = 0 }

    public class C1NumericEdit : TextBox, ISupportInitialize
    {
        private object _value = DBNull.Value;
        private Type _dataType = typeof(decimal);
        private string _nullText = "";
        private string _customFormat = "";
        private FormatTypeEnum _formatType = FormatTypeEnum.DefaultFormat;
        private DropDownControlButtonFlags _visibleButtons = DropDownControlButtonFlags.None;
        private VerticalAlignEnum _verticalAlign = VerticalAlignEnum.Top;
        private bool _disableOnNoData = true;
        private bool _editing;

        public C1NumericEdit()
        {
            ShowValue();
        }

        public void BeginInit() { }

        public void EndInit() { ShowValue(); }

        [Bindable(true)]
        public object Value
        {
            get
            {
                if (_editing) ParseText();
                return _value;
            }
            set
            {
                _value = ToDataType(value);
                ShowValue();
            }
        }

        [Browsable(false)]
        public bool ValueIsDbNull
        {
            get { return Value is DBNull; }
        }

        // the text shown when the value is DBNull
        public string NullText
        {
            get { return _nullText; }
            set { _nullText = value == null ? "" : value; ShowValue(); }
        }

        public Type DataType
        {
            get { return _dataType; }
            set { _dataType = value == null ? typeof(decimal) : value; _value = ToDataType(_value); ShowValue(); }
        }

        public FormatTypeEnum FormatType
        {
            get { return _formatType; }
            set { _formatType = value; ShowValue(); }
        }

        // .NET custom numeric format "positive;negative;zero", optionally followed by ";null text"
        public string CustomFormat
        {
            get { return _customFormat; }
            set { _customFormat = value == null ? "" : value; ShowValue(); }
        }

        public DropDownControlButtonFlags VisibleButtons
        {
            get { return _visibleButtons; }
            set { _visibleButtons = value; }
        }

        // a single-line box keeps its text centred by its own height; the setting is kept
        public VerticalAlignEnum VerticalAlign
        {
            get { return _verticalAlign; }
            set { _verticalAlign = value; }
        }

        public bool DisableOnNoData
        {
            get { return _disableOnNoData; }
            set { _disableOnNoData = value; }
        }

        #region Value and text
        private object ToDataType(object value)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            string text = value as string;
            if (text != null)
            {
                if (text.Trim() == "") return DBNull.Value;
                value = decimal.Parse(text, NumberStyles.Any, CultureInfo.CurrentCulture);
            }
            if (_dataType == typeof(int) || _dataType == typeof(long) || _dataType == typeof(short) || _dataType == typeof(byte))
                value = Math.Round(Convert.ToDecimal(value, CultureInfo.CurrentCulture), MidpointRounding.AwayFromZero);
            return Convert.ChangeType(value, _dataType, CultureInfo.CurrentCulture);
        }

        private string Format
        {
            get { return _formatType == FormatTypeEnum.DefaultFormat ? "" : _customFormat; }
        }

        // the shown text: formatted when not edited, the plain number while edited
        private void ShowValue()
        {
            string text;
            if (_value is DBNull)
            {
                string[] sections = Format.Split(';');
                text = _editing ? "" : (sections.Length > 3 ? sections[3] : _nullText);
            }
            else if (_editing || Format == "") text = Convert.ToString(_value, CultureInfo.CurrentCulture);
            else
            {
                string[] sections = Format.Split(';');
                string format = string.Join(";", sections, 0, Math.Min(3, sections.Length));
                text = ((IFormattable)_value).ToString(format, CultureInfo.CurrentCulture);
            }
            base.Text = text;
        }

        // takes the typed text as the value; text that is no number keeps the old value
        private void ParseText()
        {
            try { _value = ToDataType(base.Text); }
            catch (FormatException) { }
            catch (OverflowException) { }
        }

        private bool AllowsDecimals
        {
            get
            {
                if (_dataType != typeof(decimal) && _dataType != typeof(double) && _dataType != typeof(float)) return false;
                if (Format == "") return true;
                return Format.Split(';')[0].IndexOf('.') >= 0;
            }
        }
        #endregion

        #region Events
        protected override void OnEnter(EventArgs e)
        {
            _editing = true;
            ShowValue();
            SelectAll();
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            ParseText();
            _editing = false;
            ShowValue();
            base.OnLeave(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar)) return;
            NumberFormatInfo info = CultureInfo.CurrentCulture.NumberFormat;
            string key = e.KeyChar.ToString();
            if (key == info.NegativeSign || key == info.NumberGroupSeparator) return;
            if (key == info.NumberDecimalSeparator && AllowsDecimals) return;
            e.Handled = true;
        }
        #endregion
    }
}
