using System;
using System.Drawing;

namespace MinibookCreator.View
{
    /// <summary>
    /// The colour the picker now shows.
    /// </summary>
    public class ColorChangedEventArgs : EventArgs
    {
        private readonly Color _color;

        public ColorChangedEventArgs(Color color)
        {
            _color = color;
        }

        public Color Color
        {
            get { return _color; }
        }
    }

    public delegate void ColorChangedEventHandler(object sender, ColorChangedEventArgs e);

    /// <summary>
    /// The colour channel the picker's slider scrolls through; the palette shows the other two.
    /// </summary>
    public enum ZAxis
    {
        red,
        green,
        blue
    }
}
