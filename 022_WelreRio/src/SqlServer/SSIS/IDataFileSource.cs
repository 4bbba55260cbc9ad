namespace WelreRio.SqlServer.SSIS;

/// <summary> 
///  This is the interface to Source for the JSON and Avro file format sources 
///  </summary> 
interface IDataFileSource: IDataFileHelper
{
    /// <summary> 
    ///  Initialize, and return, a reader for the source file 
    ///  </summary> 
    /// <param name="strFilename"> The file to open for reading </param> 
    /// <returns> The created data file reader </returns> 
    IDataFileReader GetDataFileReaderInstance(string strFilename);

    /// <summary> 
    ///  Return a file source output processor instance 
    ///  </summary> 
    /// <returns> File source output processor </returns> 
    IDataFileOutputProcessor GetOutputProcessor();
}
