// Stand-in for ComponentOne C1.Win.C1FlexGrid cell styles (CellStyle, CellBorder, CellStyleCollection),
// written from the callers in this repository. A style keeps colours, font, alignment and word wrap;
// what a style leaves unset comes from the Normal style, and Normal's from the grid itself.
// The collection reads the designer's style string: "Name{Attribute:Value;...}" separated by tabs.
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

namespace C1.Win.C1FlexGrid
{
    public class CellBorder
    {
        private BorderStyleEnum _style = BorderStyleEnum.Flat;
        private bool _set;

        public BorderStyleEnum Style
        {
            get { return _style; }
            set { _style = value; _set = true; }
        }

        internal void MergeWith(CellBorder other)
        {
            if (other._set) Style = other._style;
        }
    }

    public class CellStyle
    {
        private string _name;
        internal CellStyleCollection Owner;
        private Color _backColor = Color.Empty, _foreColor = Color.Empty;
        private Font _font;
        private TextAlignEnum? _textAlign;
        private bool? _wordWrap;
        private CellBorder _border = new CellBorder();

        internal CellStyle(string name, CellStyleCollection owner)
        {
            _name = name;
            Owner = owner;
        }

        public string Name { get { return _name; } }

        private CellStyle Parent
        {
            get { return (Owner == null || this == Owner.Normal) ? null : Owner.Normal; }
        }

        private C1FlexGrid Grid { get { return Owner == null ? null : Owner.Grid; } }

        public Color BackColor
        {
            get
            {
                if (!_backColor.IsEmpty) return _backColor;
                if (Parent != null) return Parent.BackColor;
                return Grid != null ? Grid.BackColor : SystemColors.Window;
            }
            set { _backColor = value; Changed(); }
        }

        public Color ForeColor
        {
            get
            {
                if (!_foreColor.IsEmpty) return _foreColor;
                if (Parent != null) return Parent.ForeColor;
                return Grid != null ? Grid.ForeColor : SystemColors.WindowText;
            }
            set { _foreColor = value; Changed(); }
        }

        public Font Font
        {
            get
            {
                if (_font != null) return _font;
                if (Parent != null) return Parent.Font;
                return Grid != null ? Grid.BaseFont : System.Windows.Forms.Control.DefaultFont;
            }
            set { _font = value; Changed(); }
        }

        public TextAlignEnum TextAlign
        {
            get
            {
                if (_textAlign.HasValue) return _textAlign.Value;
                return Parent != null ? Parent.TextAlign : TextAlignEnum.GeneralCenter;
            }
            set { _textAlign = value; Changed(); }
        }

        internal bool TextAlignSet { get { return _textAlign.HasValue; } }

        public bool WordWrap
        {
            get
            {
                if (_wordWrap.HasValue) return _wordWrap.Value;
                return Parent != null && Parent.WordWrap;
            }
            set { _wordWrap = value; Changed(); }
        }

        public CellBorder Border { get { return _border; } }

        // copies what the other style sets into this style
        public void MergeWith(CellStyle sourceStyle)
        {
            if (!sourceStyle._backColor.IsEmpty) _backColor = sourceStyle._backColor;
            if (!sourceStyle._foreColor.IsEmpty) _foreColor = sourceStyle._foreColor;
            if (sourceStyle._font != null) _font = sourceStyle._font;
            if (sourceStyle._textAlign.HasValue) _textAlign = sourceStyle._textAlign;
            if (sourceStyle._wordWrap.HasValue) _wordWrap = sourceStyle._wordWrap;
            _border.MergeWith(sourceStyle._border);
            Changed();
        }

        private void Changed()
        {
            if (Grid != null) Grid.Invalidate();
        }

        internal void Parse(string definition)
        {
            foreach (string item in definition.Split(';'))
            {
                int p = item.IndexOf(':');
                if (p < 0) continue;
                string key = item.Substring(0, p).Trim(), value = item.Substring(p + 1).Trim();
                switch (key)
                {
                    case "BackColor": BackColor = ParseColor(value); break;
                    case "ForeColor": ForeColor = ParseColor(value); break;
                    case "Font": Font = ParseFont(value); break;
                    case "TextAlign": TextAlign = (TextAlignEnum)Enum.Parse(typeof(TextAlignEnum), value); break;
                    case "WordWrap": WordWrap = bool.Parse(value); break;
                    case "Border":
                        // Only the first comma-separated part is read, and any value other than
                        // None becomes Flat; the real C1FlexGrid also keeps its other border
                        // styles and reads the width, colour and direction that follow, which this
                        // stub ignores.
                        string style = value.Split(',')[0].Trim();
                        Border.Style = style == "None" ? BorderStyleEnum.None : BorderStyleEnum.Flat;
                        break;
                }
            }
        }

        // "Khaki", "ControlDark", "50, 0, 78, 152" (alpha, red, green, blue) or "r, g, b"
        private static Color ParseColor(string value)
        {
            string[] parts = value.Split(',');
            if (parts.Length == 4)
                return Color.FromArgb(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]));
            if (parts.Length == 3)
                return Color.FromArgb(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
            return Color.FromName(value);
        }

        // "Microsoft Sans Serif, 8.25pt, style=Bold"
        private static Font ParseFont(string value)
        {
            string[] parts = value.Split(',');
            float size = 8.25f;
            FontStyle fontStyle = FontStyle.Regular;
            for (int i = 1; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (part.EndsWith("pt")) size = float.Parse(part.Substring(0, part.Length - 2), CultureInfo.InvariantCulture);
                else
                {
                    if (part.StartsWith("style=")) part = part.Substring(6);
                    fontStyle |= (FontStyle)Enum.Parse(typeof(FontStyle), part);
                }
            }
            return new Font(parts[0].Trim(), size, fontStyle);
        }
    }

    public class CellStyleCollection
    {
        private Hashtable _styles = new Hashtable();
        internal C1FlexGrid Grid;

        public CellStyleCollection()
        {
            Fixed.BackColor = SystemColors.Control;
            Highlight.BackColor = SystemColors.Highlight;
            Highlight.ForeColor = SystemColors.HighlightText;
        }

        public CellStyleCollection(string styleDefinitions)
            : this()
        {
            foreach (string definition in styleDefinitions.Split('\t'))
            {
                int open = definition.IndexOf('{'), close = definition.LastIndexOf('}');
                if (open <= 0 || close < open) continue;
                this[definition.Substring(0, open).Trim()].Parse(definition.Substring(open + 1, close - open - 1));
            }
        }

        // a named style; made on first use (Subtotal0, GrandTotal ...)
        internal CellStyle this[string name]
        {
            get
            {
                CellStyle style = (CellStyle)_styles[name];
                if (style == null)
                {
                    style = new CellStyle(name, this);
                    _styles[name] = style;
                }
                return style;
            }
        }

        public CellStyle Normal { get { return this["Normal"]; } }
        public CellStyle Alternate { get { return this["Alternate"]; } }
        public CellStyle Fixed { get { return this["Fixed"]; } }
        public CellStyle Highlight { get { return this["Highlight"]; } }
        public CellStyle Focus { get { return this["Focus"]; } }
        public CellStyle Editor { get { return this["Editor"]; } }
        public CellStyle Search { get { return this["Search"]; } }
        public CellStyle Frozen { get { return this["Frozen"]; } }
        public CellStyle NewRow { get { return this["NewRow"]; } }
        public CellStyle EmptyArea { get { return this["EmptyArea"]; } }
    }
}
