/*
 * Replaces SSIS user-variable placeholders such as @[User::Name] in text with the variables'
 * formatted values, which are read through a variable dispenser. The component overload builds a
 * VariableValueFormatter from the component's locale and the optional formatters, then hands off
 * to the dispenser overload. RemoveQuotesAroundStringVariables instead drops single quotes around
 * placeholders whose variable is a string. Both routines throw when a captured name is not in the
 * dispenser, and both unlock each variable after reading it.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public static class VariablesPlaceholdersHelper
    {
        public static string ReplaceValues(string value, PipelineComponent component,
                                           VariableValueFormatter.DateFormatter dateFormatter = null,
                                           VariableValueFormatter.NumericFormatter numericFormatter = null,
                                           VariableValueFormatter.StringFormatter stringFormatter = null)
        {
            // The substring test skips the regex and the formatter construction when no
            // placeholder can be present, so text without "@[" comes back unchanged.
            if (value.Contains("@[")) // Performance Optimization
            {
                return ReplaceValues(value, component.VariableDispenser,
                                     new VariableValueFormatter(component.ComponentMetaData.LocaleID)
                                     {
                                         FormatDate = dateFormatter,
                                         FormatNumber = numericFormatter,
                                         FormatString = stringFormatter
                                     });
            }

            return value;
        }

        public static string ReplaceValues(string value, IDTSVariableDispenser100 variableDispenser, VariableValueFormatter options)
        {
            // Each match is replaced by its variable's value run through options.ConvertValue, so
            // "Id=@[User::Id]" becomes "Id=" plus the converted value of User::Id. The pattern
            // requires the User:: namespace, so placeholders for System:: variables stay as
            // literal text.
            value = VariablesTokenizer.SsisVariableRegex.Replace(
                value,
                a =>
                {
                    string variableName = a.Groups[1].Value;
                    if (!variableDispenser.Contains(variableName))
                        throw new Exception(string.Format(Res.Common.VariableNameDoesntExists_1P, variableName));
                    
                    // Starting at null lets the finally block unlock only when GetVariables has
                    // produced a collection, which is not the case if LockForRead throws.
                    IDTSVariables100 vars = null;
                    try
                    {
                        // The name is registered with LockForRead before GetVariables returns the
                        // locked collection, so this order is required.
                        variableDispenser.LockForRead(variableName);
                        variableDispenser.GetVariables(out vars);

                        IDTSVariable100 var = vars[variableName];
                        return options.ConvertValue(var.Value);
                    }
                    finally
                    {
                        vars?.Unlock();
                    }
                });

            return value;
        }

        public static string RemoveQuotesAroundStringVariables(string value, IDTSVariableDispenser100 variableDispenser)
        {
            // The pattern is the tokenizer's placeholder pattern wrapped in single quotes.
            // '@[User::Name]' becomes @[User::Name] when User::Name is string-typed; otherwise the
            // quoted text is written back unchanged.
            value = Regex.Replace(
                value,
                @"'@\[(User::[_A-Za-z][@$#_A-Za-z0-9]*)\]'",
                a =>
                {
                    string variableName = a.Groups[1].Value;
                    if (!variableDispenser.Contains(variableName))
                        throw new Exception(string.Format(Res.Common.VariableNameDoesntExists_1P, variableName));

                    IDTSVariables100 vars = null;
                    try
                    {
                        variableDispenser.LockForRead(variableName);
                        variableDispenser.GetVariables(out vars);

                        IDTSVariable100 var = vars[variableName];
                        // TypeCodeFromVarType maps the variable's COM data type to a .NET
                        // TypeCode, and only TypeCode.String causes the quotes to be dropped.
                        if (TypeCode.String == DtsConvert.TypeCodeFromVarType((ushort)var.DataType))
                            return "@[" + variableName + "]";
                        else
                            return "'@[" + variableName + "]'";
                        
                    }
                    finally
                    {
                        vars?.Unlock();
                    }
                });

            return value;
        }
    }
}
