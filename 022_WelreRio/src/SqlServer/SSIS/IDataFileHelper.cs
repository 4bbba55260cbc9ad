namespace WelreRio.SqlServer.SSIS;

/// <summary> 
///  This is an interface to the Helper classes used by all File Sources 
///  </summary> 
interface IDataFileHelper
{
    /// <summary> 
    ///  Return the source file format for UI messaging purposes 
    ///  </summary> 
    /// <returns> Arbitrary string naming the source file format </returns> 
    string GetFormatName();

    /// <summary> 
    ///  Return whether the Schema specification is valid for the source file format 
    ///  </summary> 
    /// <param name="strSchema"> The schema to check </param> 
    /// <param name="strError"> The error message to set to, if the schema is not valid </param> 
    /// <returns> Whether the schema is valid for the source file format </returns> 
    bool IsSchemaValid(string strSchema, out string strError);

    /// <summary> 
    ///  Extract and return the list of schema nodes from the schema in the specification 
    ///  </summary> 
    /// <param name="strSchema"> The schema to extract the list of nodes from </param> 
    /// <returns> List of nodes extracted from the schema </returns> 
    List<SchemaNode> ExtractSchemaNodes(string strSchema);
}
