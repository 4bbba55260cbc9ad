#region Using directives

using System;


using System.Linq;



using System.Data.OleDb;


using System.Collections;


using Ciloci.Flee;

using ADODB;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.SqlServer.SSIS.Res;

#endregion

namespace WelreRio.SqlServer.SSIS
{
	public partial class DataFlowTaskPlus
	{
		internal sealed partial class DynamicDerivedColumn : DynamicTransformComponent
		{
			#region Constants

			internal static class Consts
			{
				public const string DerivedConfigVariable = "DerivedConfigurationVariable";
				public const string ConfigResultCol = "ResultColumn";
				public const string ConfigExpression = "Expression";
				public const string ConfigDataType = "DataType";
				public const string ConfigLength = "Length";
				public const string ConfigPrec = "Precision";
				public const string ConfigScale = "Scale";
				public const string ConfigCodePage = "CodePage";
				public const string ColumnRef_1P = "[{0}]";
			}

			#endregion

			/// <summary>
			/// Turns each configured row into either an overwrite of an incoming dynamic column or
			/// a new output column. Does nothing when the upstream exposes no dynamic columns.
			/// </summary>
			public override void Setup()
			{
				ListColumns dynColumns = GetDynamicColumns();

				if (dynColumns.Count == 0)
					return;

				RemoveThunk();

				Hashtable[] columnConfigs = GetConfiguration(Consts.DerivedConfigVariable);
				IDTSInput100 input = GetInput();
				IDTSOutput100 output = GetOutput();

				// The per-output list records created columns so that cleanup can find them. It is
				// created on first use so that later setups append to the same list.
				ListColumns curDyn = (ListColumns)DynamicColumns[output.ID];
				if (curDyn == null)
				{
					curDyn = new ListColumns();
					DynamicColumns[output.ID] = curDyn;
				}

				foreach (Hashtable rowConfig in columnConfigs)
				{
					//read configuration of this column
					string resultCol = (string)GetConfiguration(rowConfig, Consts.ConfigResultCol);
					string expression = (string)GetConfiguration(rowConfig, Consts.ConfigExpression);
					// The mapping text swaps column names for IDs, while the raw expression keeps
					// names. Both forms are stored on the column below.
					string mappingExpression = ReplaceExpressionRef(expression);

					//configure all the expression referenced columns as input columns
					IDTSOutputColumn100 referencedCol;
					foreach (IDTSOutputColumn100 dynCol in dynColumns)
					{
						// This is a plain substring match on "[name]". Every dynamic column whose
						// bracketed name appears in the expression is made an input, even when
						// that text sits inside a string literal.
						if (expression.Contains(string.Format(Consts.ColumnRef_1P, dynCol.Name)))
							UseDynamicColumn(dynCol);
					}

					//check if expression result is supposed to override an incoming column
					referencedCol = dynColumns.Find(resultCol);
					// A result name that matches an incoming dynamic column means the value is
					// written back into that column, so it becomes read/write instead of a new
					// output column.
					if (referencedCol != null)
					{
						//configure input column
						IDTSInputColumn100 tranCol = UseDynamicColumn(referencedCol, input, DTSUsageType.UT_READWRITE);

						tranCol.ErrorOrTruncationOperation = Res.DataFlowTaskPlus.InfoDynConversion;
						// Dispositions the user already set are kept. Only unset ones default to
						// failing the component.
						if (tranCol.ErrorRowDisposition == DTSRowDisposition.RD_NotUsed)
							tranCol.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
						if (tranCol.TruncationRowDisposition == DTSRowDisposition.RD_NotUsed)
							tranCol.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;

						//add special properties as we need them latter for reinitializing the component
						IDTSCustomProperty100 colExp = tranCol.CustomPropertyCollection.New();

						colExp.Name = CultureInfos.ColExpression;
						colExp.Value = expression;

						IDTSCustomProperty100 colMappingExp = tranCol.CustomPropertyCollection.New();

						colMappingExp.Name = CultureInfos.ColMappingExpression;
						colMappingExp.Value = mappingExpression;
					}
					else
					{
						//add new output column
						IDTSOutputColumn100 newOutCol = output.OutputColumnCollection.New();
						newOutCol.Name = resultCol;
						// The data type text must match a DataType enum member name exactly, or
						// Enum.Parse throws. Length, precision, scale and code page go through
						// Convert.ToInt32, so a missing entry gives 0.
						newOutCol.SetDataTypeProperties(
							(DataType)Enum.Parse(typeof(DataType), (string)GetConfiguration(rowConfig, Consts.ConfigDataType)),
							Convert.ToInt32(GetConfiguration(rowConfig, Consts.ConfigLength)),
							Convert.ToInt32(GetConfiguration(rowConfig, Consts.ConfigPrec)),
							Convert.ToInt32(GetConfiguration(rowConfig, Consts.ConfigScale)),
							Convert.ToInt32(GetConfiguration(rowConfig, Consts.ConfigCodePage)));

						newOutCol.ErrorOrTruncationOperation = Res.DataFlowTaskPlus.InfoDynConversion;
						newOutCol.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
						newOutCol.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;

						//put it into our internal list so it gets cleaned up in the cleanup phase after every failure
						curDyn.Add(newOutCol);

						//add special properties as we need them latter for adjusting cloned columns
						IDTSCustomProperty100 colMappingExp = newOutCol.CustomPropertyCollection.New();

						colMappingExp.Name = CultureInfos.ColMappingExpression;
						colMappingExp.Value = mappingExpression;

						IDTSCustomProperty100 colExp = newOutCol.CustomPropertyCollection.New();

						colExp.Name = CultureInfos.ColExpression;
						colExp.Value = expression;				

						//we need to adjust downstream and upstream columns
						OnColumnAdded(output.Name, newOutCol);
					}

				}
			}

			public override bool SetupThunk()
			{
				//no thunk setup
				return false;
			}

			/// <summary>
			/// Undoes Setup in two passes: first the result columns, then the dynamic input
			/// columns.
			/// </summary>
			protected override void Restore()
			{
				ListColumns dynColumns = GetDynamicColumns();

				if (dynColumns.Count == 0)
					return;

				//remove all result columns
				foreach (Hashtable rowConfig in GetConfiguration(Consts.DerivedConfigVariable))
				{
					string resultCol = (string)GetConfiguration(rowConfig, Consts.ConfigResultCol);
					RemoveColumn(resultCol);
				}

				//remove all dynamic columns
				foreach (IDTSOutputColumn100 dynCol in dynColumns)
				{
					// A dynamic column may never have been selected as an input, so a failed
					// removal is ignored here.
					try{RemoveColumn(dynCol.Name);}catch{}
				}

			}

			//obsolete by column count
			public override void AddColumn(string s){}

			//we handle this ourselves
			public override void RemoveColumn(string name)
			{
				// The name is looked up among input columns first. If that lookup throws, it falls
				// back to output columns. An exception from the fallback is not caught.
				try
				{
					IDTSInput100 input = GetInput();

					IDTSInputColumn100 col = input.InputColumnCollection[name];

					input.InputColumnCollection.RemoveObjectByID(col.ID);
				}
				catch
				{
					IDTSOutput100 output = GetOutput();

					IDTSOutputColumn100 col = output.OutputColumnCollection[name];

					output.OutputColumnCollection.RemoveObjectByID(col.ID);
				}
			}

			//replace column names with column ids as we might get into conflict with
			//referenced and created columns
			private string ReplaceExpressionRef(string expression)
			{
				string mapping = expression;
	 			IDTSInput100 input = GetInput();
				
				//resolve column references
				ListColumns dynColumns = GetDynamicColumns();

				// Example: column "Amount" with ID 42 turns "[Amount]*2" into "[42]*2". Names are
				// replaced in list order, so a name that is part of another bracketed name is not
				// affected, but a column named like an ID could be.
				foreach (IDTSOutputColumn100 dynCol in dynColumns)
				{
					string lngRepr = string.Format(Consts.ColumnRef_1P, dynCol.ID);
					mapping = mapping.Replace(string.Format(Consts.ColumnRef_1P, dynCol.Name), lngRepr);
				}

				return mapping;
			}

		}//DynamicDerivedColumn
	}

}//namespace
