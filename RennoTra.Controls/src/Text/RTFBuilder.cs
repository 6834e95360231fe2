/*
 * Builds an RTF document from a list of text runs. Each Append call records a Word or Hyperlink
 * and stamps it with the builder's current formatting (style flags, colors, font name and size),
 * so formatting must be set before the text it should apply to. GetRTF then collects the distinct
 * fonts and non-empty colors into tables and writes each run as its own RTF group that refers to
 * those tables by index. The runs and the font and color tables are held in fields that are never
 * cleared, so later GetRTF calls include everything appended so far.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace RennoTra.Controls.Text
{
    public class RTFBuilder
    {
        /// <summary>
        /// Runs in append order; UpdateCurrent formats the last element, and GetRTF writes them in
        /// this order.
        /// </summary>
        private ArrayList words = new ArrayList();
        /// <summary>
        /// Held in half-points, the unit RTF's \fs uses, so 24 reads back as a 12-point FontSize.
        /// </summary>
        private float _FontSize = 24;
        private string _FontName = "arial";
        private bool _Bold;
        private bool _Italic;
        private bool _Underline;
        private bool _Strikeout;
        /// <summary>
        /// Both colors start as the default value, which equals Color.Empty, so runs get color
        /// index 0 and no \highlight until a color is set.
        /// </summary>
        private Color _ForeColor;
        private Color _BackColor;
        /// <summary>
        /// Keys are the distinct colors and font names registered by GetRTF; the stored values are
        /// never read, only the key order, which fixes each table index.
        /// </summary>
        private Hashtable colors = new Hashtable();
        private Hashtable fonts = new Hashtable();



        public RTFBuilder()
        {

        }


        public void Append(string Text)
        {
            Word w = new Word();
            // The word must be in the list before UpdateCurrent runs, because UpdateCurrent
            // formats whatever element is last.
            this.words.Add(w);
            w.Text = Text;
            this.UpdateCurrent();
        }



        public void Append(string Text, Font font)
        {
            // The font is applied to the builder itself, so it stays in effect for later appends
            // too.
            this.Font = font;
            this.Append(Text);
        }


        public void AppendHyperlink(string Text, string URL)
        {
            Hyperlink w = new Hyperlink();
            this.words.Add(w);
            w.Text = Text;
            w.URL = URL;
            this.UpdateCurrent();
        }

        public void AppendHyperlink(string Text, string URL, bool FormatAsLink)
        {
            this.AppendHyperlink(Text, URL);
        }

        public void AppendHyperlink(string Text, string URL, Font Font)
        {
            this.Font = Font;
            this.AppendHyperlink(Text, URL);
        }

        private void UpdateCurrent()
        {
            // The as cast also covers Hyperlink, which derives from Word; values are copied, so
            // later formatting changes leave runs already appended as they were.
            Word w = this.words[this.words.Count - 1] as Word;
            w.Bold = this.Bold;
            w.Italic = this.Italic;
            w.Underline = this.Underline;
            w.Strikeout = this.Strikeout;
            w.ForeColor = this.ForeColor;
            w.BackColor = this.BackColor;
            // The getter halves the stored half-points, so the run holds points and GetRTF doubles
            // them back.
            w.FontSize = this.FontSize;
            w.FontName = this.FontName;
        }




        public bool Bold
        {
            get
            {
                return _Bold;
            }
            set
            {
                _Bold = value;
            }
        }

        public bool Italic
        {
            get
            {
                return _Italic;
            }
            set
            {
                _Italic = value;
            }
        }

        public bool Underline
        {
            get
            {
                return _Underline;
            }
            set
            {
                _Underline = value;
            }
        }

        public bool Strikeout
        {
            get
            {
                return _Strikeout;
            }
            set
            {
                _Strikeout = value;
            }
        }

        /// <summary>
        /// The getter combines every set flag. The setter sets every flag from the style, so
        /// Bold|Italic sets both and Regular clears them all.
        /// </summary>
        public FontStyle Style
        {
            get
            {
                FontStyle style = FontStyle.Regular;
                if (this.Bold) { style |= FontStyle.Bold; }
                if (this.Italic) { style |= FontStyle.Italic; }
                if (this.Strikeout) { style |= FontStyle.Strikeout; }
                if (this.Underline) { style |= FontStyle.Underline; }
                return style;
            }
            set
            {
                this.Bold = (value & FontStyle.Bold) != 0;
                this.Italic = (value & FontStyle.Italic) != 0;
                this.Strikeout = (value & FontStyle.Strikeout) != 0;
                this.Underline = (value & FontStyle.Underline) != 0;
            }
        }

        public Color ForeColor
        {
            get
            {
                return _ForeColor;
            }
            set
            {
                _ForeColor = value;
            }
        }

        public Color BackColor
        {
            get
            {
                return _BackColor;
            }
            set
            {
                _BackColor = value;
            }
        }


        /// <summary>
        /// Setting 10.5 stores 21, and the getter returns 10.5 again.
        /// </summary>
        public float FontSize
        {
            get
            {
                return this._FontSize / 2;
            }
            set
            {
                this._FontSize = value * 2;
            }
        }

        public string FontName
        {
            get
            {
                return _FontName;
            }
            set
            {
                _FontName = value;
            }
        }




        public Font Font
        {
            get
            {
                // A new Font is built on each read, with its size taken in points.
                return new Font(this.FontName, this.FontSize, this.Style);
            }
            // A 10-point font sets FontSize 10, so _FontSize holds 20.
            set
            {
                this.Style = value.Style;
                // SizeInPoints keeps the builder in points even for a font created in another
                // unit.
                this.FontSize = value.SizeInPoints;
                this.FontName = value.FontFamily.Name;
            }
        }

        public string GetRTF()
        {
            // Registers every font and every non-empty color used by any run; Color.Empty is
            // skipped so default-colored runs add no table entry.
            foreach (Word w in this.words)
            {
                if (w.BackColor != Color.Empty)
                {
                    this.colors[w.BackColor] = 123;
                }

                if (w.ForeColor != Color.Empty)
                {
                    this.colors[w.ForeColor] = 123;
                }

                this.fonts[w.FontName] = 123;
            }

            ArrayList colorArray = new ArrayList();

            // Copies keys in the same enumeration order the \colortbl loop uses below; the
            // hashtable isn't changed between the loops, so an array index matches a table
            // position.
            foreach (Color c in this.colors.Keys)
            {
                colorArray.Add(c);
            }


            ArrayList fontArray = new ArrayList();
            foreach (string f in this.fonts.Keys)
            {
                fontArray.Add(f);
            }



            StringBuilder rtf = new StringBuilder();
            // \deff0 makes font 0 the document default.
            rtf.Append(@"{\rtf1\ansi\ansicpg1252\deff0\deflang1053");


            rtf.Append(@"{\fonttbl");
            int i = 0;

            // Fonts are numbered from 0 in key order, the same order as fontArray, so IndexOf
            // gives the matching \f number.
            foreach (string f in this.fonts.Keys)
            {
                rtf.Append(@"{\f" + i.ToString() + @"\fmodern\fprq1\fcharset0 " + f + ";}");
                i++;
            }

            rtf.Append("}");


            // The leading semicolon leaves entry 0 empty as the automatic color, so real colors
            // start at index 1.
            rtf.Append("{\\colortbl ;");

            foreach (Color c in this.colors.Keys)
            {
                rtf.AppendFormat("\\red{0}\\green{1}\\blue{2};", c.R, c.G, c.B);
            }

            rtf.Append(";}");


            // \fs20 is a 10-point default; each run then sets its own font and size inside its
            // group.
            rtf.Append(@"\viewkind4\uc1\pard\f0\fs20");


            foreach (Word w in this.words)
            {
                if (w is Hyperlink)
                {
                    Hyperlink hl = w as Hyperlink;

                    // A color not in the table (Color.Empty) gives -1, and adding 1 turns that
                    // into 0, the automatic entry; array index 2 becomes \cf3.
                    int colorID = colorArray.IndexOf(w.ForeColor);
                    colorID++;


                    int bcolorID = colorArray.IndexOf(w.BackColor);
                    bcolorID++;


                    int fontID = fontArray.IndexOf(w.FontName);

                    // The URL sits quoted in the field instruction, and the visible text goes into
                    // the \fldrslt result group.
                    rtf.Append(@"{\field{\*\fldinst{HYPERLINK """ + hl.URL + @"""}}" + "{" + @"\fldrslt");

                    rtf.Append("{");

                    rtf.Append(@"\f" + fontID.ToString());


                    // Converts points back to half-points: a 10.5-point run writes \fs21.
                    rtf.Append("\\fs" + (int)Math.Round(w.FontSize * 2));

                    rtf.Append(@"\cf" + colorID.ToString());

                    // Only non-empty back colors are written; Color.Empty would resolve to index
                    // 0.
                    if (w.BackColor != Color.Empty)
                    {
                        rtf.Append(@"\highlight" + bcolorID.ToString());
                    }


                    // The space ends the preceding control word so it doesn't run into the text or
                    // the next control word.
                    rtf.Append(@" ");
                    if (w.Bold)
                    {
                        rtf.Append(@"\b ");
                    }
                    if (w.Underline)
                    {
                        rtf.Append(@"\ul ");
                    }
                    if (w.Italic)
                    {
                        rtf.Append(@"\i ");
                    }
                    if (w.Strikeout)
                    {
                        rtf.Append(@"\strike ");
                    }

                    string str = w.Text;
                    // Backslashes are escaped first; escaping braces first would double the
                    // backslashes just added before them. For example, a{b becomes a\{b.
                    str = str.Replace(@"\", @"\\").Replace("}", @"\}").Replace("{", @"\{");
                    // \par for new line
                    str = str.Replace("\n", @"\par ");
                    // insert the text
                    rtf.Append(str);

                    // The closing brace already restores the formatting from before the group;
                    // these off switches are written as well.
                    if (w.Bold)
                    {
                        rtf.Append(@"\b0 ");
                    }
                    if (w.Underline)
                    {
                        rtf.Append(@"\ul0 ");
                    }
                    if (w.Italic)
                    {
                        rtf.Append(@"\i0 ");
                    }
                    if (w.Strikeout)
                    {
                        rtf.Append(@"\strike0 ");
                    }


                    // Closes the group opened inside \fldrslt.
                    rtf.Append("}");

                    // end \field
                    rtf.Append("}}" + Environment.NewLine);
                }
                else
                {
                    int colorID = colorArray.IndexOf(w.ForeColor);
                    colorID++;


                    int bcolorID = colorArray.IndexOf(w.BackColor);
                    bcolorID++;

                    int fontID = fontArray.IndexOf(w.FontName);



                    // Plain runs get the same formatting as hyperlinks, each in its own group so
                    // nothing carries into the next run.
                    rtf.Append("{");
                    rtf.Append(@"\f" + fontID.ToString());

                    rtf.Append(@"\fs" + (int)Math.Round(w.FontSize * 2));

                    rtf.Append(@"\cf" + colorID.ToString());

                    if (w.BackColor != Color.Empty)
                    {
                        rtf.Append(@"\highlight" + bcolorID.ToString());
                    }


                    rtf.Append(@" ");
                    if (w.Bold)
                    {
                        rtf.Append(@"\b ");
                    }
                    if (w.Underline)
                    {
                        rtf.Append(@"\ul ");
                    }
                    if (w.Italic)
                    {
                        rtf.Append(@"\i ");
                    }
                    if (w.Strikeout)
                    {
                        rtf.Append(@"\strike ");
                    }

                    string str = w.Text;
                    str = str.Replace(@"\", @"\\").Replace("}", @"\}").Replace("{", @"\{");
                    // \par for new line
                    str = str.Replace("\n", @"\par ");
                    // insert the text
                    rtf.Append(str);

                    if (w.Bold)
                    {
                        rtf.Append(@"\b0 ");
                    }
                    if (w.Underline)
                    {
                        rtf.Append(@"\ul0 ");
                    }
                    if (w.Italic)
                    {
                        rtf.Append(@"\i0 ");
                    }
                    if (w.Strikeout)
                    {
                        rtf.Append(@"\strike0 ");
                    }


                    rtf.Append("}" + Environment.NewLine);
                }
            }

            // Closes the outer \rtf1 group opened in the header.
            rtf.Append("}");


            return rtf.ToString();
        }




    }
}
