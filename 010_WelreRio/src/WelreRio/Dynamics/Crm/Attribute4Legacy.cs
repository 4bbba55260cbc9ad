/*
 * Attribute4 with ICrmAttribute added and a Clone that keeps the derived type.
 */
using System;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Dynamics.Crm
{
    class Attribute4Legacy : Attribute4, IAttribute, ICrmAttribute, System.ICloneable
    {
        public Attribute4Legacy(MetadataService.AttributeMetadata attr)
            : base(attr)
        {
        }

        #region ICloneable Members

        /// <summary>
        /// Because the class relists ICloneable, ICloneable.Clone maps here, but a call through an
        /// Attribute4-typed reference still yields a plain Attribute4.
        /// </summary>
        public new object Clone()
        {
            return new Attribute4Legacy(this.m_attribute){FetchName = FetchName};
        }

        #endregion
    }
}
