namespace WelreRio.Sas.Internal.Sections
{
	internal abstract class Section
	{
		private int _id;

		internal int Id
		{
			get { return _id; }
			set { _id = value; }
		}
		private string _marker;

		internal string Marker
		{
			get { return _marker; }
			set { _marker = value; }
		}
		private long _start;

		internal long Start
		{
			get { return _start; }
			set { _start = value; }
		}
		private int _length;

		internal int Length
		{
			get { return _length; }
			set { _length = value; }
		}
		private string _name;

		internal string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		private string _description;

		internal string Description
		{
			get { return _description; }
			set { _description = value; }
		}
		private byte[] _rawData;

		internal byte[] RawData
		{
			get { return _rawData; }
			set { _rawData = value; }
		}
		private ChunkType _chunkType;

		internal ChunkType ChunkType
		{
			get { return _chunkType; }
			set { _chunkType = value; }
		}
		private SasDataSet _parent;
		/// <summary>
		/// Gets or sets the parent.
		/// </summary>
		/// <value>The parent.</value>
		internal SasDataSet Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}
		/// <summary>
		/// Gets the binary data using the <see cref="Parent"/>
		/// <see cref="SasDataSet.RawStream"/> property via <see cref="Start"/> and 
		/// <see cref="Length"/> properties.
		/// </summary>
		internal void GetRawData()
		{

			this.RawData = Binary.ReadHex(this.Parent.RawStream, this.Start, this.Length);
			this.Parent.WorkingData = this.RawData;
			this.Marker = this.Parent.GetMarkerValue();

		}
		internal abstract void ReadSection();
		/// <summary>
		/// Writes this section.
		/// </summary>
		/// <param name="start">The start.</param>
		internal abstract void WriteSection(long start);
	}
}
