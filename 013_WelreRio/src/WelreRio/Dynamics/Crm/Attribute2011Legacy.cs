/*
 * Adds the ICrmAttribute interface to Attribute2011 without new behaviour, apart from redeclaring
 * Clone so that a clone keeps the Attribute2011Legacy type.
 */
using System;

using WelreRio.Dynamics.Crm;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.SqlServer.SSIS;

namespace WelreRio.Dynamics.Crm
{
	/// <summary>
	/// Summary description for Attribute.
	/// </summary>
	internal sealed class Attribute2011Legacy : Attribute2011, ICrmAttribute, ICloneable
	{
		#region ICloneable Members
        /// <summary>
        /// This hides the base Clone rather than overriding it. A call through an Attribute2011
        /// reference gets a plain Attribute2011, while calls through this type or through
        /// ICloneable, which the class lists again, get this one.
        /// </summary>
        public new object Clone()
        {
            return new Attribute2011Legacy(m_attribute) { FetchName = this.FetchName };
        }
		#endregion ICloneable Members

        public Attribute2011Legacy(WelreRio.Dynamics.Crm2011.OrganizationService.AttributeMetadata attribute) : base(attribute)
        {
        }
	}
}
