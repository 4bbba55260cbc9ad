using System.Collections.Generic;
using App.Formats;

namespace WelreRio.Sas
{
    /// <summary>
    /// A collection of variable values
    /// </summary>
    public class Observation
    {
        /// <summary>
        /// Gets or sets the row of origin. Valid only when data is not lossless.
        /// </summary>
        /// <value>The row.</value>
        public int Row { get; set; }

        /// <summary>
        /// Gets or sets the cells.
        /// </summary>
        /// <value>The cells.</value>
        public List<Cell> Cells { get; set; }

        internal SasDataSet Parent { get; set; }

        /// <summary>
        /// Gets the <see cref="Cell"/> at the specified variable name.
        /// </summary>
        public Cell this[string variableName]
        {
            get
            {
                for (int varCtr = 0; varCtr < Parent.Variables.Count; varCtr++)
                {
                    // Names match case-insensitively; null is returned when none matches.
                    if (Parent.Variables[varCtr].Name.ToLower() == variableName.ToLower())
                        return Cells[varCtr];
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the <see cref="Cell"/> at the specified zero-based index.
        /// </summary>
        public Cell this[int index]
        {
            get
            {
                return this.Cells[index];
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public Observation Copy()
        {
            Observation ret = new Observation();

            ret.Cells = new List<Cell>();
            ret.Cells.AddRange(Cells);
            ret.Parent = Parent;
            ret.Row = Row;
            
            return ret;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Observation"/> class.
        /// </summary>
        /// <param name="parent">The parent data set.</param>
        /// <param name="data">the data array</param>
        public Observation(SasDataSet parent, object[] data)
        {
            this.Parent = parent;
            InitializeCells();

            // Extra items in data throw; fewer items leave the remaining cells at their template
            // values.
            for (int c = 0; c < data.Length; c++)
                this.Cells[c].Value = data[c];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Observation"/> class.
        /// </summary>
        public Observation()
        {
        }

        internal void InitializeCells()
        {
            // The template is built once per parent and shared by every observation of that data
            // set.
            if (Parent.ObservationTemplate == null)
                GenerateObservationTemplate();

            this.Cells = new List<Cell>();
            foreach (Cell templateCell in Parent.ObservationTemplate)
            {
                // Each cell is newly created so that setting a value never changes the shared
                // template.
                Cell cell = new Cell();
                cell.Column = templateCell.Column;
                cell.Value = templateCell.Value;
                Cells.Add(cell);
            }
        }

        private void GenerateObservationTemplate()
        {
            List<Cell> obs = new List<Cell>();
            for (int varCounter = 0; varCounter < Parent.Variables.Count; varCounter++)
            {
                SasVariable var = Parent.Variables[varCounter];
                Cell cell = new Cell();
                cell.Column = varCounter;
                switch (var.VariableType)
                {
                    case SasVariableType.Numeric:
                        cell.Value = double.NaN;
                        break;
                    default:
                        // Text defaults to var.Length spaces, and to one space when Length is zero
                        // or negative.
                        cell.Value = new string((char)32, var.Length > 0 ? var.Length : 1);
                        break;
                }

                obs.Add(cell); 
            }

            Parent.ObservationTemplate = obs;
        }

        /// <summary>
        /// Parses the record.
        /// </summary>
        /// <param name="data">The data.</param>
        public void ParseRecord(byte[] data)
        {
            int position = 0;

            Cells = new List<Cell>();

            for (int varCounter = 0; varCounter < Parent.VariablesInReadOrder.Count; varCounter++)
            {
                SasVariable var = Parent.VariablesInReadOrder[varCounter];
                // Fields lie back to back in read order; position advances by each variable's
                // Length.
                byte[] cellData = BinaryHelpers.Subset(data, position, var.Length);

                Cell cell = new Cell();
                cell.Column = var.Id;
                switch (var.VariableType)
                {
                    case SasVariableType.Numeric:
                        if (Parent.LossLess)
                        {
                            switch (Parent.OutputEndian)
                            {
                                case EndianType.BigEndian:
                                    {
                                        // BitConverter.ToString writes bytes in array order as
                                        // dash-separated pairs, e.g. 0x0A,0xFF gives "0A-FF";
                                        // reversing first puts the last stored byte first.
                                        System.Array.Reverse(cellData);
                                        cell.Value = ValueConverter.Compress(System.BitConverter.ToString(cellData).ToUpper(), new char[] { '-' });
                                        break;
                                    }
                                default:
                                    {
                                        cell.Value = ValueConverter.Compress(System.BitConverter.ToString(cellData).ToUpper(), new char[] { '-' });
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            if (cellData.Length < 8)
                            {
                                // Stored bytes are the high-order part; the dropped low-order bytes are zero.
                                byte[] padded = new byte[8];
                                System.Array.Copy(cellData, 0, padded, 8 - cellData.Length, cellData.Length);
                                cellData = padded;
                            }
                            cell.Value = System.BitConverter.ToDouble(cellData, 0);
                        }
                        break;
                    default:
                        // Code page 1252 maps one byte to one char, so the text has exactly
                        // var.Length characters.
                        cell.Value = System.Text.Encoding.GetEncoding(1252).GetString(cellData);
                        break;
                }

                Cells.Add(cell);

                position += var.Length;
            }

            // The name indexer picks cells by their position in Variables, but fields are read in
            // storage order, so cells are sorted back by Column afterwards.
            Cells.Sort(delegate(Cell p1, Cell p2)
            {
                return p1.Column.CompareTo(p2.Column);
            });
        }
    }
}
