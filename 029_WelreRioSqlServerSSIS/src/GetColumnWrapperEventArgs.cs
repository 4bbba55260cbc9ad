/*
 * Event data pairing a pipeline output column and its output index with a
 * PipelinePropertiesWrapper. All three are plain settable properties with no validation, so
 * whoever holds the instance can set them or read them back.
 */
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public class GetColumnWrapperEventArgs : System.EventArgs
    {
        private IDTSOutputColumn100 _column;
        private int _outIdx;
        private PipelinePropertiesWrapper _wrapper;

        public GetColumnWrapperEventArgs()
        {}

        public IDTSOutputColumn100 Column
        {
            get
            {
                return _column;
            }

            set
            {
                _column = value;
            }
        }

        /// <summary>
        /// Not range-checked. It is 0 until set, which cannot be told apart from a real first
        /// index.
        /// </summary>
        public int OutputIndex
        {
            get
            {
                return _outIdx;
            }

            set
            {
                _outIdx = value;
            }
        }

        public PipelinePropertiesWrapper Wrapper
        {
            get
            {
                return _wrapper;
            }

            set
            {
                _wrapper = value;
            }
        }
    }
}
