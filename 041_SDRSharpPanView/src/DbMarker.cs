/*
 * Holds one marker's color, Db value, width and label, and raises a redraw flag whenever any of
 * these four changes, so drawing code can tell when the marker must be repainted.
 */
using System.Drawing;

namespace SDRSharp.PanView
{
    public class DbMarker
    {
        private Color _color;
        private float _db = 0f;
        private int _width;
        private string _label;

        /// <summary>
        /// Starts true so a new marker gets drawn once; only the setters set it again, and nothing
        /// here clears it.
        /// </summary>
        private bool _needsRedrawn = true;
        private bool _visible = true;

        #region public members

        public Color Color
        {
            get { return _color; }
            set
            {
                _color = value;
                _needsRedrawn = true;
            }
        }
        public float Db
        {
            get { return _db; }
            set
            {
                _db = value;
                _needsRedrawn = true;
            }
        }
        public int Width
        {
            get { return _width; }
            set
            {
                _width = value;
                _needsRedrawn = true;
            }
        }
        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                _needsRedrawn = true;
            }
        }
        public bool NeedsRedrawn
        {
            get { return _needsRedrawn; }
            // Callers reset this to false after drawing.
            set { _needsRedrawn = value; }
        }
        public bool Visible
        {
            get { return _visible; }
            // Unlike the other setters, this does not raise NeedsRedrawn.
            set { _visible = value; }
        }

        #endregion


    }
}
