/*
 * Pairs an XML schema object with a node kind and an optional component, and classifies that
 * component as an input, a column or a value binding. The component is fixed at construction and
 * exposed through three typed accessors that each return null unless it has that runtime type.
 * ModelType and SourceType reduce the same object to enum values, and XPath is computed from the
 * schema object on every read.
 */
using System;
using System.Xml.Schema;

namespace WelreRio.SqlServer.SSIS
{
    sealed class ElementWrapper
    {
        private XmlSchemaObject schemaObject;
        private NodeType type;

        /// <summary>
        /// Set only by the three-argument constructor; the one-argument form leaves it and the
        /// schema object null, so every typed accessor returns null, ModelType is None and
        /// SourceType is Column.
        /// </summary>
        readonly object component;

        public ElementWrapper(NodeType type)
        {
            this.type = type;
        }

        public ElementWrapper(XmlSchemaObject schemaObject, object component, NodeType type)
            : this(type)
        {
            this.schemaObject = schemaObject;
            this.component = component;
        }

        public string XPath
        {
            get
            {
                return XmlExtensions.GetXPath(XmlSchemaObject);
            }
        }

        public XmlInputOutput Input
        {
            get
            {
                return component as XmlInputOutput;
            }
        }

        public RefreshColumn Column
        {
            get
            {
                return component as RefreshColumn;
            }
        }

        public XmlDestination.ValueBinding ValueBinding
        {
            get
            {
                return component as XmlDestination.ValueBinding;
            }
        }

        public XmlSchemaObject XmlSchemaObject
        {
            get
            {
                return schemaObject;
            }
            set
            {
                schemaObject = value;
            }
        }

        public NodeType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public ModelElementType ModelType
        {
            get
            {
                object o = component;

                // XmlInputOutput is tested first, then RefreshColumn, then ValueBinding; null or
                // any other type gives None.
                if (!(o is XmlInputOutput))
                {
                    if (o is RefreshColumn)
                        return ModelElementType.Column;
                    
                    if (o is XmlDestination.ValueBinding)
                        return ModelElementType.ValueBinding;
                }
                else
                    return ModelElementType.Input;

                return ModelElementType.None;
            }
        }

        public ModelSourceType SourceType
        {
            get
            {
                object o = component;

                // Null or an unrecognised component falls through to Column, the same answer a
                // RefreshColumn gets. Only a ValueBinding is told apart, by its IsVariable flag,
                // so a binding with IsVariable false reads as Constant.
                if (o != null)
                {
                    if (o is RefreshColumn)
                        return ModelSourceType.Column;

                    XmlDestination.ValueBinding valueBinding;
                    if ((valueBinding = o as XmlDestination.ValueBinding) != null)
                        return valueBinding.IsVariable ? ModelSourceType.Variable : ModelSourceType.Constant;
                }

                return ModelSourceType.Column;
            }
        }

        public enum ModelSourceType
        {
            Column, Variable, Constant
        }

        public enum ModelElementType
        {
            None, Input, Column, ValueBinding
        }

        public enum NodeType
        {
            InputElement, ComplexElement, SimpleElement, Attribute
        }
    }
}
