// Example host run: the package the example's designer window shows, as the SSIS designer holds it loaded: a flat
// file connection and a data flow task whose flat file source reads it, the source selected on the data flow surface.
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace VisualStudio.Example
{
    static class FlatFilePackage
    {
        /// <summary>The package designer's view of Package.dtsx, on its data flow tab with the flat file source selected.</summary>
        public static PackageDesignView Open()
        {
            var package = new Package { Name = "Package" };
            var connection = package.Connections.Add("FLATFILE");
            connection.Name = "people.csv";
            connection.ConnectionString = "people.csv";
            var task = (TaskHost)package.Executables.Add("STOCK:PipelineTask");
            task.Name = "Load people";
            var source = ((MainPipe)task.InnerObject).ComponentMetaDataCollection.New();
            source.Name = "Flat File Source";
            source.ComponentClassID = "Microsoft.FlatFileSource";
            var runtimeConnection = source.RuntimeConnectionCollection.New();
            runtimeConnection.Name = "FlatFileConnection";
            runtimeConnection.ConnectionManagerID = connection.ID;
            var output = source.OutputCollection.New();
            output.Name = "Flat File Source Output";
            var columns = new[] { ("Name", Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 50, ","), ("Age", Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4, 0, "\r\n") };
            foreach (var (name, type, width, delimiter) in columns)
            {
                var column = ((IDTSConnectionManagerFlatFile100)connection.InnerObject).Columns.Add();
                column.Name = name;
                column.DataType = type;
                column.MaximumWidth = width;
                column.ColumnType = "Delimited";
                column.ColumnDelimiter = delimiter;
                var outputColumn = output.OutputColumnCollection.New();
                outputColumn.Name = name;
                outputColumn.SetDataTypeProperties((Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)type, width, 0, 0, 0);
            }
            var view = new PackageDesignView(new DtrPackageDesigner(), task);
            view.SelectComponents(source.Name);
            return view;
        }
    }
}
