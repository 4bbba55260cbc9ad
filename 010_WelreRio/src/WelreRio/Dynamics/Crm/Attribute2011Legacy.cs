/*
 * Keeps the Attribute2011 metadata mapping but also implements ICrmAttribute, and its Clone hides
 * the base one so it returns this type.
 */
using System;
using WelreRio.Dynamics.Crm2011.OrganizationService;

using WelreRio.SqlServer.SSIS;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Dynamics.Crm
{
	class Attribute2011Legacy : Attribute2011, IAttribute, ICrmAttribute, ICloneable
	{
		public Attribute2011Legacy(AttributeMetadata attr)
			: base(attr)
		{
		}

		public new object Clone()
		{
			return new Attribute2011Legacy(m_attribute) { FetchName = this.FetchName };
		}
	}
}
