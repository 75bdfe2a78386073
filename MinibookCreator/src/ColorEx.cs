using System;
using System.Drawing;

namespace MinibookCreator
{
    /// <summary>
    /// A colour that is stored as text: a named colour by its name ("Black"), any other by its
    /// ARGB value in hex ("#FF0C2238"). The text turns back into an equal Color, named state
    /// included.
    /// </summary>
    public class ColorEx
    {
        private readonly Color _colour;

        public ColorEx(Color colour)
        {
            _colour = colour;
        }

        public ColorEx(string sColour)
        {
            if (sColour.StartsWith("#"))
            {
                _colour = Color.FromArgb(Convert.ToInt32(sColour.Substring(1), 16));
            }
            else
            {
                _colour = Color.FromName(sColour);
            }
        }

        public static explicit operator Color(ColorEx colourEx)
        {
            return colourEx._colour;
        }

        public override string ToString()
        {
            return _colour.IsNamedColor ? _colour.Name : "#" + _colour.ToArgb().ToString("X8");
        }
    }
}
