/*
 * Scales a width, height and spacing delta by the DPI scale of a control once, at construction,
 * and exposes the results.
 */
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public class ItemSize
    {
        private float _scaleFactor;
        private int _width;
        private int _height;
        private int _delta;

        /// <summary>
        /// Each value is multiplied by the scale and truncated toward zero; for example, a scale of
        /// 1.25 turns a height of 13 into 16.25 and then 16.
        /// </summary>
        public ItemSize(Control control, int width, int height, int delta)
        {
            _scaleFactor = HighDpiHelper.GetDpiScale(control);
            _width = (int)(_scaleFactor * width);
            _height = (int)(_scaleFactor * height);
            _delta = (int)(_scaleFactor * delta);
        }

        public int Width
        {
            get
            {
                return _width;
            }
        }

        public int Height
        {
            get
            {
                return _height;
            }
        }

        public int Delta
        {
            get
            {
                return _delta;
            }
        }
    }
}
