namespace WelreRio.Sas.Excel.HelperClasses
{
    /// <summary>
    /// What the scan of a sheet column found: the dataset variable type, length and format it takes.
    /// A column starts as numeric.
    /// </summary>
    class ExcelColumnCharacteristics
    {
        public SasVariableType SasVariableType { get; set; } = SasVariableType.Numeric;
        public int Length { get; set; } = 8;
        public string Format { get; set; } = string.Empty;
    }
}
