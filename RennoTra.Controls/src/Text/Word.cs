/*
 * Plain data holders for formatted runs: Word carries text and its formatting, and Hyperlink adds
 * the target URL that RTFBuilder writes as an RTF field.
 */
using System.Drawing;

namespace RennoTra.Controls.Text
{
    public class Word
    {
        public string Text = "";
        public Color ForeColor = Color.Black;
        public Color BackColor = Color.Transparent;
        public bool Bold = false;
        public bool Italic = false;
        public bool Underline = false;
        public bool Strikeout = false;
        public float FontSize = 0;
        public string FontName = "";
    }

    public class Hyperlink : Word
    {
        public string URL = "";
    }

    public class ImageObject : Word
    {
        public Image Image = null;
    }
}
