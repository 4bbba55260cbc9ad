using System.Collections;
namespace WelreRio.SqlServer.SSIS;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

/// <summary> 
/// This is the interface to the OutputProcessor for the JSON and Avro file format sources 
/// </summary> 
interface IDataFileOutputProcessor
{
    /// <summary> 
    /// Method to call when we have the root object node. The root object node is the one that has the same level 
    /// as the file reader level, where the output buffer is created. The root object node can only be at this level 
    /// </summary> 
    /// <param name="obj"> Root node </param> 
    void OutputRootRecord(object obj);

    /// <summary> 
    /// Method to call to attach this output processor to a parent 
    /// </summary> 
    void SetDataCache(Dictionary<string, object> dataCache);

    /// <summary> 
    /// Returns whether this output processor is properly attached to a parent at the owning level 
    /// </summary> 
    bool IsAttached
    { get; }

    /// <summary> 
    /// Return the parent's cache dictionary. This method is used by the child, in order for it to combine the parent's 
    /// column names before the child column names (the parent's columns are first, left to right) 
    /// </summary> 
    Dictionary<string, object> GetDataCache();

    /// <summary> 
    /// Return the own's columns names prefix (taken for the composite path), in order to be able to use it in the children 
    /// to form children column names 
    /// </summary> 
    string GetOwnColumnNamesPrefix();

    /// <summary> 
    /// Set which columns to use at the owning level 
    /// </summary> 
    void SetUsedColumnsOwnLevel(List<string> ownColumnNames);

    /// <summary> 
    /// Init the object outputprocessor 
    /// </summary> 
    void InitOutputProcessor(IDTSOutput100 output, PipelineBuffer buffer, Hashtable ownColumnIndexes, CompositePath currPath);

    /// <summary> 
    /// Commmand to create child OutputProcessors at a given level 
    /// </summary> 
    void CreateChildNodes(IEnumerable<IDataFileOutputProcessor> childNodes);

    /// <summary> 
    /// This method is called to to prepare the array data output level output processors 
    /// It is used in the following way, one by one for each array output level: 
    /// Here, 'self' is the parent of the array (one level up from we need to create children output processors) 
    /// 1) 'new' arrays are prepared - the 3 arrays of: the array data output buffers, the null indicator column indexes, and the given names. null and empty are valid for starting the process 
    /// 2) the method is called on its own owning output processor, with the 'new' arrays parameters, thus passing to each child of self, an element of some 'new' array (including self processor) 
    /// ~ 3) each of the children processors is cloned 'self.row-count' amount of times, where self is the processor owning the current call in the 'new' array. (This is done as many times as 
    /// rows the parent will create as a result of its own cycle through the input document, and each child processor has to go through the whole set of all child arrays…) 
    /// 4) each child output processor is initiated to use its row buffer and its null indicator (the export type) 
    /// 5) the name of the child processor is concatenated with given 'incoming' name to form child columns path name in text 
    /// 6) each child is checked now whether it has values initialized in some way - whether it directly owns arrays - in that case this procedure is called again now to 'prepare 
    /// the array output processors' - to the elements of the 'new' arrays passed add 'self' processor elements, as well as the 'new' arrays for its own owned arrays, and the whole process 
    /// is called again one level lower 
    /// 7) all nodes have been initialized, this function returns to steps 2) to 7) in 2) for each of ‘self’s children arrays. Already initiated children of ‘self’ are not called again 
    /// </summary> 
    /// <param name="outputIndexes"> Array of array data output row indexes in the 'level left to right' walk through all the levels, starting from the parent, 
    ///                                         e.g. if a node has 2 children arrays, and each has 3 children arrays, the walk through will be: 
    ///                                         parent, firstchild, firstchild's firstchild, … firstchild's 3rd child, secondchild, … 
    /// This structure holds index 'addresses' for the row indexes in the expanded output data buffers, which will be created as children to the current processor 
    /// </param> 
    /// <param name="outputBuffers"> The pipeline output buffers for all arrays levels at once. The same logic as above applies for the output buffers </param> 
    /// <param name="nullIndicatorIndexes"> This describes the own null indicator columns for the arrays which to be created. If the requested array structure is 
    ///                                         parent ( firstchild ( firstchild's firstchild ( firstchild's 2nd child ( firstchild's firstchild's firstchild ) ), 
    ///                                                                 firstchild's 3rd child ( firstchild's 3rd child's firstchild ( firstchild's 3rd child's firstchild's 3rd child ) ) 
    ///                                                 )   ) 
    /// then each element in the parameter array will hold the same column indexes as the arrays will do, where the indexes follow each level to keep track 
    /// At the top level we have the parent element that has -1 as its null indicator index. The next level, 'firstchild' has only 1 element, and thus 'addresses' 
    /// its null indicator with index 0 (the array elements index). Its child has also 1 element, so it indexes its elements with 0 as well. At the next level we have 2 'firstchild's children, 
    /// so the parent level here will index the nullindicators with 0 and 1 - one for each element. Next level 'firstchild's 2nd child' has 1 element, and 'firstchild's 3rd child' has 0, so we continue 
    /// with the 'higher level' indicator indexes (from the previous array level, 0 and 1), but we know we don't have anything after the last; we use length check to know when to stop. 
    /// After 'firstchild's 3rd child's firstchild's firstchild' node though, we have to start from the beginning, because there are 2 more elements in 
    /// 'firstchild's 3rd child's firstchild's 3rd child' –  2 more nodes, with 1 element each. So we have to use 0 again for these nodes' indexes. For the last element, there is no 
    /// more levels to walk, and we stop here. As the indexes get higher, eventually to remain in the 'high column indexes range' on the left, they get 'subtracted'. 
    /// The approach is as complicated as it seems, so to handle all cases and ranges representing the arrays across the levels 
    /// </param> 
    /// <param name="pathparentstr"> The path from root </param> 
    List<IDataFileOutputProcessor> PrepareArrayOutputProcessors(int[] outputIndexes, PipelineBuffer[] outputBuffers, List<int> nullIndicatorIndexes, Hashtable parentIndexes, List<ArrayOutput> ownedArrayDetails, string pathparentstr);
}
