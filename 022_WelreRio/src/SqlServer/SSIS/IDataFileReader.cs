namespace WelreRio.SqlServer.SSIS;

/// <summary> 
///  This is the interface to the FileReaders for the JSON and Avro source files 
///  </summary> 
interface IDataFileReader
{
    /// <summary> 
    ///  Check and return whether the input is in correct document format 
    ///  </summary> 
    /// <returns> Whether the input is in correct document format </returns> 
    bool IsFileInCorrectFormat();

    /// <summary> 
    ///  Extract and return the list of schema nodes 
    ///  </summary> 
    /// <returns> List of nodes extracted</returns> 
    List<SchemaNode> ExtractSchemaNodes();

    /// <summary> 
    ///  Return the enumerable to walk/enumerate through a data file reader 
    ///  </summary> 
    /// <returns> Enumerable for walking the data of the file </returns> 
    IEnumerable<DataFileRow> ReadData();
}
