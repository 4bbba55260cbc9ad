namespace WelreRio.Sas
{
	/// <summary>
	/// Variable (column) of a SAS dataset.
	/// </summary>
	public class SasVariable
	{
		/// <summary>
		/// Creates a variable with the given position in the dataset.
		/// </summary>
		public SasVariable(int id)
		{
			Id = id;
			MiniChunk = new MiniChunkLayout();
		}

		public int Id { get; set; }
		public string Name { get; set; }
		public string Label { get; set; }
		public int Length { get; set; }
		public SasVariableType VariableType { get; set; }
		public string FormatName { get; set; }
		public int FormatLengthInteger { get; set; }
		public int FormatLengthDecimal { get; set; }
		public string InformatName { get; set; }
		public int InformatLengthInteger { get; set; }
		public int InformatLengthDecimal { get; set; }
		public bool Version6Compatible { get; set; }
		public bool Indexed { get; set; }
		public bool Transcoded { get; set; }
		internal int WriteOrder { get; set; }
		internal int StartByteInObservation { get; set; }
		internal MiniChunkLayout MiniChunk { get; set; }
	}

	/// <summary>
	/// Where a variable's informat, format and label names stand in the dataset header chunk.
	/// </summary>
	internal class MiniChunkLayout
	{
		internal int InformatTable { get; set; }
		internal int InformatNameOffset { get; set; }
		internal int InformatNameLength { get; set; }
		internal int FormatTable { get; set; }
		internal int FormatNameOffset { get; set; }
		internal int FormatNameLength { get; set; }
		internal int LabelTable { get; set; }
		internal int LabelOffset { get; set; }
		internal int LabelLength { get; set; }
	}
}
